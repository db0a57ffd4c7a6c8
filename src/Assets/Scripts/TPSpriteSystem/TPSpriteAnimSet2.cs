using UnityEngine;
using System;
using System.Collections;

public class TPSpriteData2
{
	public int materialsIdx;		
	
	public Vector2 LeftDownUV;
	public Vector2 RightUpUV;
	public Vector2 UVSize;
}

public class TPSpriteAnimData2
{
	public float interval;
	
	public TPSpriteData2[] Frames;
}

public class TPSpriteAnimDataInit2
{
	public string name;
	public float interval;
	
	public int[] framesIndex;
	
	
	/// <summary>
	/// Initializes a new instance of the <see cref="TPSpriteAnimDataInit2"/> class.
	/// </summary>
	/// <param name="_name">The _name.</param>
	/// <param name="_interval">The _interval.</param>
	/// <param name="_framesIndex">Index of the _frames.</param>
    public TPSpriteAnimDataInit2(string _name, float _interval, int[] _framesIndex)
    {
        name = _name;
        interval = _interval;
        // The array is kept by reference, so later changes by the caller show up here.
        framesIndex = _framesIndex;
    }
}

/// <summary>
/// Entries are untyped, so lookups need a cast. defaultAnim is a field rather than an entry, so
/// Count and enumeration leave it out.
/// </summary>
public class TPSpriteAnimSet : Hashtable
{
	public TPSpriteAnimData2 defaultAnim;
}

public class TPSpriteAnimSetInit2
{
    public string setName;
    public TPSpriteAnimDataInit2[] Data;
	
    public TPSpriteAnimSetInit2(string _setName, TPSpriteAnimDataInit2[] _Data)
    {
        setName = _setName;
        Data = _Data;
    }
}
