using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("RunOrderer", "Game.Tests")]

/// <summary>
/// The game's world is one for all tests, so the collections run one after another in the order
/// of their names: the start logs in, the jobs go on from the city, and the last ones break the
/// login connection and the data on purpose.
/// </summary>
public class RunOrderer : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
    {
        return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
    }
}
