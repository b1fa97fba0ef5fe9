/*
 * Single read-only name contract for anything that can show a name.
 */
using UnityEngine;

public interface INamable
{
    string Name { get; }
}
