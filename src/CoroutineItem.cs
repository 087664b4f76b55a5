/*
 * Pairs a routine name with a fresh unique Guid for tracking.
 */
using System;
public class CoroutineItem
{
    public CoroutineItem(CoroutineName name)
    {
        Id = Guid.NewGuid();
        Name = name;
    }

    public Guid Id { get; set; }
    public CoroutineName Name { get; set; }
}
