/*
 * Declares the empty marker attribute DefaultInactive and an empty MonoBehaviour tagged with it.
 */
using UnityEngine;

using System;

public class DefaultInactive : System.Attribute
{
}

[DefaultInactive]
public class DefaultInactiveComponent : MonoBehaviour
{
}
