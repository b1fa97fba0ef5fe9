/*
 * Reads and writes the system clipboard through GUIUtility's non-public static systemCopyBuffer
 * property, reached by reflection.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace UniClipboardHelper
{
    public class PC
    {
        public PC()
        {
        }

        static PropertyInfo m_systemCopyBufferProperty = null;
        /// <summary>
        /// Looks the property up once and caches it; if it is missing, every access throws.
        /// </summary>
        static PropertyInfo GetSystemCopyBufferProperty()
        {
            if (m_systemCopyBufferProperty == null)
            {
                Type T = typeof(GUIUtility);
                m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
                if (m_systemCopyBufferProperty == null)
                {
                    throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
                }
            }

            return m_systemCopyBufferProperty;
        }

        public static string clipBoard {
            get
            {
                PropertyInfo P = GetSystemCopyBufferProperty();
                // Null is the target because the property is static.
                return (string)P.GetValue(null, null);
            }
            set
            {
                PropertyInfo P = GetSystemCopyBufferProperty();
                P.SetValue(null, value, null);
            }
        }

    }
}
