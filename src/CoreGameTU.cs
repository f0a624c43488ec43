/*
 * Counters for one run: CoreGameTU is a single serializable type-and-count pair used in configs.
 * CoreGameInventory keeps running totals per type and turns them into a list.
 */
using System;
using System.Collections.Generic;

public enum CoreGameTUType
{
    SCORE,
    COMBO,
    CURRENCY
}

[Serializable]
public class CoreGameTU
{
    public CoreGameTUType type;
    public int count;

    public CoreGameTU()
    {
    }

    public CoreGameTU(CoreGameTUType type, int count)
    {
        this.type = type;
        this.count = count;
    }
}

[Serializable]
public class CoreGameTUList
{
    public List<CoreGameTU> content = new List<CoreGameTU>();
}

public class CoreGameInventory
{
    Dictionary<CoreGameTUType, int> counts = new Dictionary<CoreGameTUType, int>();

    public int GetCount(CoreGameTUType type)
    {
        int count;
        // A type that was never added reads as 0.
        counts.TryGetValue(type, out count);
        return count;
    }

    public void Add(CoreGameTUType type, int count)
    {
        // The count may be negative, which subtracts from the total.
        counts[type] = GetCount(type) + count;
    }

    public CoreGameTUList ToList()
    {
        var list = new CoreGameTUList();
        foreach (var entry in counts)
        {
            // Types whose total is zero are left out, so a score that went up 5 and down 5 is not
            // listed.
            if (entry.Value != 0)
            {
                list.content.Add(new CoreGameTU(entry.Key, entry.Value));
            }
        }
        return list;
    }
}
