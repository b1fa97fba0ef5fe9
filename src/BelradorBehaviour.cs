/*
 * On Awake, scans the runtime type's fields by reflection. For each field marked with the
 * AssertNotNull attribute, it logs an error when the value is null or a destroyed Unity object,
 * and otherwise logs an OK line. Subclasses that override Awake must call base.Awake to keep this
 * check.
 */
using UnityEngine;
using System;
using System.Reflection;

public class BelradorBehaviour : MonoBehaviour {
    protected virtual void Awake() {
        Type classAttrs = this.GetType();

        FieldInfo[] fields = classAttrs.GetFields( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static );
        foreach( FieldInfo field in fields ) {
            // AssertNotNull 属性の getter
            var attr = System.Attribute.GetCustomAttribute( field, typeof( AssertNotNull ) );
            if( attr != null ) {
                var assertNotNullAttr = attr as AssertNotNull;
                string msg = assertNotNullAttr.comment ?? "[AssertNotNull] `{0}` is NULL!".FormatWith( field.Name );
				object value = field.GetValue( this );
				if( value == null || ( value is UnityEngine.Object && (UnityEngine.Object)value == null ) ) {
					Debug.LogError( msg );
				} else {
					Debug.Log( "[Assert]: OK " + field.Name );
				}
            }
        }
    }
}
