/*
 * Clipboard access where reading always yields null and writes are ignored.
 */
using UnityEngine;
using UniClipboardHelper;

public static class UniClipboard
{
    public static string value {
	    get {
            return null;
        }
		set {
		    return;
		}
	}
}
