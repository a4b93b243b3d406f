/*
 * These tests pass small XML trees through GarveTra.XmlGroupingFunc and compare the returned
 * string with the expected markup, so quoting and self-closing form must match exactly.
 */
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Xml;
using Xunit;

public class GarveTraTests
{
    private static String Group(String xml)
    {
        using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            return GarveTra.XmlGroupingFunc(new SqlXml(reader)).Value;
    }

    /// <summary>
    /// Leaving out children produces a self-closing element, the same form the expected output
    /// uses.
    /// </summary>
    private static String Node(String code, String children = "")
    {
        return "<node uniqCodeTreeListColumn=\"" + code + "\"" + (children == "" ? " />" : ">" + children + "</node>");
    }

    [Fact]
    public void DuplicateSiblingsAreMergedAtEveryLevelInOrder()
    {
        // The walk must climb two levels after c to reach the duplicate e nodes.
        String input = "<root>" + Node("a", Node("b", Node("c")) + Node("b", Node("d"))) + Node("e", Node("f")) + Node("e", Node("g")) + "</root>";
        // The two b nodes under a merge into one b holding c then d, and the two top-level e nodes
        // merge into one e holding f then g.
        Assert.Equal("<root>" + Node("a", Node("b", Node("c") + Node("d"))) + Node("e", Node("f") + Node("g")) + "</root>", Group(input));
    }

    [Fact]
    public void SameCodeUnderDifferentParentsIsNotMerged()
    {
        // Both x nodes have different parents, so the output must equal the input.
        String input = "<root>" + Node("a", Node("x")) + Node("b", Node("x")) + "</root>";
        Assert.Equal(input, Group(input));
    }
}
