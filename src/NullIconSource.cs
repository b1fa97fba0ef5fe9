/*
 * Supplies fixed placeholder icon values where no real source exists: a null texture, level -1,
 * rarity 1, and zero for every other number.
 */
using UnityEngine;

// IIconSource interface "null object"

public class NullIconSource : IIconSource, IIconTexture
{
    public int ElementType
    {
        get
        {
            return 0;
        }
    }

    public int Rarity
    {
        get
        {
            return 1;
        }
    }

    public int Level
    {
        get
        {
            return -1;
        }
    }

    public Texture IconTexture
    {
        get
        {
            return null;
        }
    }

    public int Job
    {
        get
        {
            return 0;
        }
    }

    public bool IsProtected
    {
        get {
            return false;
        }
    }

    /// <summary>
    /// One shared instance; the type holds no state, so every caller can reuse it.
    /// </summary>
    public static IIconSource NULL = new NullIconSource();

    public int Attack
    {
        get
        {
            return 0;
        }
    }

    public int Hp
    {
        get
        {
            return 0;
        }
    }

    public int Cost
    {
        get
        {
            return 0;
        }
    }
}
