/*
 * Holds a target count and a handled count, both doubles, plus a list of handled file names that
 * starts empty.
 */
using System;
using System.Collections.Generic;

internal class ProcessItem
{
    public ProcessItem(Double NeedHandleCount)
    {
        this.NeedHandleCount = NeedHandleCount;
        HandledFiles = new List<string>();
    }
    public double NeedHandleCount
    {
        get;
        set;
    }

    public double HadHandleCount
    {
        get;
        set;
    }

    public List<string> HandledFiles
    {
        get;
        set;
    }
}
