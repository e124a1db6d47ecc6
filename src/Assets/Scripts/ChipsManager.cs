/*
 * Serializable plain record of four public properties with no behavior.
 */
using System;

[Serializable]
public class ChipsModel
{
    public int xWhat { get; set; }

    public float time { get; set; }

    public bool boosted { get; set; }

    public int amount { get; set; }
}
