using System;
using System.IO;
using Xunit;

public class CheckTests
{
    static string Example(string name) => ProgramRun.Example(name);

    static string Input(string text) => ProgramRun.Input(text);

    /// <summary>Runs the program and gives its first line of output.</summary>
    static string Run(params string[] args) => ProgramRun.Run(args).Item2.Split('\n')[0].Trim();

    // Order 1, one state of priority p: the tree a a a ... is accepted exactly when p is even.
    static string Loop(int p)
    {
        return Input("{ S : o; a : o -> o }\n{ S = a S }\n{ q a -> (1, q) }\n{ (q, " + p + ") }\n");
    }

    [Fact]
    public void CheckPrintsTheVerdict()
    {
        Assert.Equal("Result: Yes", Run("--rounds=40", Example("yes.hrs")));
    }

    [Fact]
    public void DualAnswerCountsTheOtherWayRound()
    {
        // The dual accepts a a a ... at priority 2, so the tree is rejected.
        Assert.Equal("Result: No", Run("-2", "--rounds=40", Loop(1)));
    }

    [Fact]
    public void OddCycleNeverClosesTheSemiAlgorithm()
    {
        Assert.Equal("Result: Yes", Run("-1", "--rounds=20", Loop(2)));
        Assert.Equal("Error: Reached maximum rounds", Run("-1", "--rounds=20", Loop(1)));
    }

    [Fact]
    public void HigherOddPriorityOnTheCycleWins()
    {
        // a b a b ... visits sa (3) and sb (2) for ever: the largest, 3, is odd. The automaton is
        // not weak, so the per-path cycle search is the one taken.
        string file = Input("{ S : o; a : o -> o; b : o -> o }\n{ S = a (b S) }\n"
            + "{ s0 a -> (1, sa); sa b -> (1, sb); sb a -> (1, sa) }\n{ (s0, 0) (sa, 3) (sb, 2) }\n");
        Assert.Equal("Error: Reached maximum rounds", Run("-1", "--rounds=20", file));
        Assert.Equal("Result: No", Run("-2", "--rounds=40", file));
    }

    [Fact]
    public void MissingTransitionIsAClashAndNo()
    {
        // F hands a to the right of br, where only b is allowed: under the one choice there is,
        // a finite failure.
        string file = Input("{ S : o; F : (o -> o) -> o; br : o -> o -> o; a : o -> o; b : o -> o }\n"
            + "{ S = br (F a) (F a); F f = f (F f) }\n{ q0 br -> (1, ql) (2, qr); ql a -> (1, ql); qr b -> (1, qr) }\n"
            + "{ (q0, 0) (ql, 2) (qr, 2) }\n");
        Assert.Equal("Result: No", Run("-1", "--rounds=20", file));
    }

    [Fact]
    public void DisjunctionTakesTheGoodBranch()
    {
        // Some branch has a infinitely often: always the right child of br. The left one, b b b
        // ..., stays at odd priority and never closes.
        string file = Input("{ S : o; B : o; br : o -> o -> o; a : o -> o; b : o -> o }\n{ S = br B (a S); B = b B }\n"
            + "{ qn br -> (1, qn) | (2, qn); qn b -> (1, qn); qn a -> (1, qa); qa br -> (1, qn) | (2, qn); qa b -> (1, qn); qa a -> (1, qa) }\n"
            + "{ (qn, 1) (qa, 2) }\n");
        Assert.Equal("Result: Yes", Run("-1", "--rounds=20", file));
    }

    [Fact]
    public void NoAnswerInTimeIsAnError()
    {
        Assert.Equal("Error: Timeout", Run("-1", "--timeout=100", "--rounds=500", Loop(1)));
    }
}
