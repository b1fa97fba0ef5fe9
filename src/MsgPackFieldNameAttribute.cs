/*
 * Field attribute that stores the name passed to its constructor in FieldName.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class MsgPackFieldNameAttribute : Attribute
{
  public string FieldName;

  public MsgPackFieldNameAttribute(string name)
  {
    FieldName = name;
  }
}
