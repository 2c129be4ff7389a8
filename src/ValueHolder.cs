using UnityEngine;

/// <summary>
/// Value holder is used to hold two values at the same time, used mainly for colors,
/// fogmasks and other things that need to write a node name and value.
/// </summary>

public class ValueHolder
{
    public ValueHolder()
    {

    }

    /// <summary>
    /// Sets the name and value pair in one step. The parameterless constructor leaves name null and
    /// value at 0.
    /// </summary>
    public ValueHolder(string _n, int _v)
    {
        name = _n;
        value = _v;
    }
	
	public string name { get; set; }
    public int value { get; set; }
    public void SetValues(string _n, int _v)
    {
        name = _n;
        value = _v;
    }
}
