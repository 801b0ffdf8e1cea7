// Stand-in for PListNet's DateNode (PListNet.Nodes), written from the callers.
using System;

namespace PListNet.Nodes;

/// <summary>
/// A property-list value holding a date and time.
/// </summary>
public class DateNode : PNode<DateTime>
{
    public DateNode()
    {
    }

    public DateNode(DateTime value)
        : base(value)
    {
    }
}
