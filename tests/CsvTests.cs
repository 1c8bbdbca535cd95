using CSVTool;
using UnityEngine;
using Xunit;

public class CsvTests
{
    const string Table = "Name,Price,Speed\nJeep,0,\"1,5\"\nRover,400,\"say \"\"hi\"\"\"\n";

    static CSV Parse(string text)
    {
        Host.Reset();
        var csv = new GameObject("csv").AddComponent<CSV>();
        csv.Parse(text);
        return csv;
    }

    [Fact]
    public void ParsesQuotedCellsAndFindsByAddressAndNames()
    {
        var csv = Parse(Table);

        Assert.Equal("1,5", csv["C2"].Value);
        Assert.Equal("say \"hi\"", csv["C3"].Value);
        Assert.Equal("Jeep", csv.FindFirst("Jeep").Value);
        Assert.Equal("400", csv.Intersection("Price", "Rover").Value);
    }
}
