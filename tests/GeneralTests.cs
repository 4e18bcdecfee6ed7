/*
 * Checks small helpers: Join on lists and dictionaries, Strings.IsNullOrEmpty and Utils.Swap. Join
 * gives empty text for an empty collection, and a null dictionary value joins as nothing after its
 * separator.
 */
using System.Collections.Generic;
using Impossible.General;
using Xunit;

public class GeneralTests
{
    [Fact]
    public void ListJoinSeparatesItemsAndGivesEmptyTextForNone()
    {
        Assert.Equal("", new List<int>().Join(", "));
        Assert.Equal("1, 2, 3", new List<int> { 1, 2, 3 }.Join(", "));
    }

    [Fact]
    public void DictionaryJoinPairsKeysWithValuesInOrder()
    {
        Assert.Equal("", new Dictionary<string, int>().Join("=", "&"));
        var dict = new Dictionary<string, string> { { "a", "1" }, { "b", null } };
        // The null value of "b" leaves "b=" with nothing after it.
        Assert.Equal("a=1&b=", dict.Join("=", "&"));
    }

    [Fact]
    public void WhitespaceIsNotEmpty()
    {
        Assert.True(Strings.IsNullOrEmpty(null));
        Assert.True(Strings.IsNullOrEmpty(""));
        // A single space counts as not empty.
        Assert.False(Strings.IsNullOrEmpty(" "));
    }

    [Fact]
    public void SwapExchangesBothValues()
    {
        bool a = true, b = false;
        Utils.Swap(ref a, ref b);
        Assert.False(a);
        Assert.True(b);
    }
}
