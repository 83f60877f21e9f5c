using System;
using System.IO;
using Xunit;

// The program keeps its options and its output in process-wide state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InputTests
{
    static string Example(string name) => ProgramRun.Example(name);

    static Tuple<int, string, string> Run(params string[] args) => ProgramRun.Run(args);

    static string Input(string text) => ProgramRun.Input(text);

    [Fact]
    public void InfoPrintsTheFiguresCountedByHand()
    {
        string file = Example("yes.hrs");
        var r = Run("-i", file);
        Assert.Equal(0, r.Item1);
        Assert.Equal(file + " 3 2 2 11 3 5 2", r.Item2.Trim());
    }

    [Fact]
    public void SyntaxErrorGivesItsPlace()
    {
        string file = Input("{ S : o; a : o -> o }\n{ S = a S;\n  T = a (S }\n{ q a -> (1, q) }\n{ (q, 0) }\n");
        var r = Run("-i", file);
        Assert.Equal(1, r.Item1);
        Assert.StartsWith(file + "(3,12): Expecting:", r.Item3);
    }

    [Fact]
    public void NonTerminalWithTwoRulesIsReported()
    {
        var r = Run("-i", Input("{ S : o; a : o -> o }\n{ S = a S; S = a a }\n{ q a -> (1, q) }\n{ (q, 0) }\n"));
        Assert.Equal(1, r.Item1);
        Assert.StartsWith("NonTerminal S does not have exactly one RHS", r.Item3);
    }

    [Fact]
    public void ValtreeWritesTheFirstLevels()
    {
        File.Delete("valtree.gv");
        Run("--valtree=3", "--rounds=1", Example("yes.hrs"));
        // S, F b, a (b c) (F (B b)), a (b c) (a (B b c) (F (B (B b)))): terminals are nodes with
        // their children, a term still to reduce is one node.
        Assert.Equal("digraph valtree {\nnode0 [label=\"a\"];\nnode0 -> node00;\nnode0 -> node01;\nnode00 [label=\"b\"];\nnode00 -> node000;\nnode000 [label=\"c\"];\n"
            + "node01 [label=\"a\"];\nnode01 -> node010;\nnode01 -> node011;\nnode010 [label=\"B b c\"];\nnode011 [label=\"F (B (B b))\"];\n}\n",
            File.ReadAllText("valtree.gv"));
    }

    [Fact]
    public void OrderAndArityOfASort()
    {
        // (o -> o) -> o -> o
        HORSSyntax.Sort s = HORSSyntax.Sort.NewSArrow(HORSSyntax.Sort.NewSArrow(HORSSyntax.Sort.O, HORSSyntax.Sort.O), HORSSyntax.Sort.NewSArrow(HORSSyntax.Sort.O, HORSSyntax.Sort.O));
        Assert.Equal(2u, HORSSyntax.SortModule.order(s));
        Assert.Equal(2u, HORSSyntax.SortModule.arity(s));
    }
}
