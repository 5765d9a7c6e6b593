using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>In the world's collection: it draws from the engine's one random source.</summary>
[Collection(World.Collection)]
public class EpicRandomTests
{
    [Fact]
    public void IntRangeReachesBothEnds()
    {
        var drawn = new HashSet<int>();
        for (int i = 0; i < 1000; i++) drawn.Add(EpicRandom.Range(1, 3));
        Assert.Equal(new[] { 1, 2, 3 }, drawn.OrderBy(x => x));
    }
}
