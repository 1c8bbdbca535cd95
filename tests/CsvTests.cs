/*
 * These tests parse CSV text into a fresh CSV component on a new GameObject. They then look cells
 * up by spreadsheet address, by value and by header and row names, and convert cell strings to
 * numbers, bools and enums.
 */
using System.Linq;
using CSVTool;
using UnityEngine;
using Xunit;

public class CsvTests
{
    /// <summary>
    /// The table has a quoted cell holding a comma and a quoted cell with doubled quotes. It also
    /// ends with a trailing newline, so one parse covers all three cases.
    /// </summary>
    const string Table = "Name,Price,Speed\nJeep,0,\"1,5\"\nRover,400,\"say \"\"hi\"\"\"\n";

    /// <summary>
    /// Host.Reset runs before every parse, so each call starts from an empty scene.
    /// </summary>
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

        // There are 53 columns, c0 to c52. The letters go on past Z, so AB is column 28 (value
        // c27) and BA is 2×26+1 = 53 (value c52), and FindFirst maps the values back to the same
        // addresses.
        var wide = Parse(string.Join(",", Enumerable.Range(0, 53).Select(i => "c" + i)));
        Assert.Equal("c27", wide["AB1"].Value);
        Assert.Equal("c52", wide["BA1"].Value);
        Assert.Equal(new[] { "Z1", "AB1", "BA1" }, new[] { "c25", "c27", "c52" }.Select(v => wide.FindFirst(v).adress));
    }

    [Fact]
    public void FindsAllRowsLinesIntersectionsSubTableAndConvertsCells()
    {
        var csv = Parse("Name,Type,Price,Used\nJeep,Car,0,True\nRover,Car,400,1\nHummer,Truck,2.5,0");

        // "Car" sits in column B of rows 2 and 3, in that order.
        Assert.Equal(new[] { "B2", "B3" }, csv.FindAll("Car").Select(c => c.adress));
        Assert.Equal(new[] { "0", "400", "2.5" }, csv.GetRowsByName("Price")[0].Select(c => c.Value));
        Assert.Equal(new[] { "Car", "400", "1" }, csv.GetLinesByName("Rover")[0].Select(c => c.Value));
        // Each match of "Car" gives the cells below it in its column. B2 has B3 and B4 under it
        // (2), and B3 has only B4 (1).
        Assert.Equal(new[] { 2, 1 }, csv.GetRowsByName("Car").Select(r => r.Count));
        var log = Play.Output(() => Assert.Equal(new[] { "B2", "B3" }, csv.Intersections("Type", "Car").Select(c => c.adress)));
        Assert.DoesNotContain("[error]", log);
        // The column comes from C1 and the row from A3, which gives C3.
        Assert.Equal("C3", csv.IntersectionWhithRow(csv["C1"], csv["A3"]).adress);
        // The sub-table B2:C3 holds 4 cells. Jeep is in A2, outside that range, so searching the
        // sub-table finds nothing.
        var sub = csv.GetSubTable("B2", "C3");
        Assert.True(sub != null);
        Assert.Equal(4, sub.Grid.Count);
        Assert.Equal("400", sub["C3"].Value);
        Assert.Null(sub.FindFirst("Jeep"));

        Assert.Equal(400, csv["C3"].AsInt);
        Assert.Equal(2.5f, csv["C4"].AsFloat);
        Assert.Equal(2.5, csv["C4"].AsDouble);
        // "True" and "1" both read as true, and "0" reads as false.
        Assert.Equal(new[] { true, true, false }, csv.GetRowsByName("Used")[0].Select(c => c.AsBool));
        Assert.Equal(CarType.Hummer, csv["A4"].GetAsEnum<CarType>());
    }
}
