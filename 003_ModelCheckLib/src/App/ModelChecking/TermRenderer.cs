/*
 * Renders a checker term as text: a symbol is printed with F#'s %A formatting, and an application
 * is printed as its function, a space, then its argument.
 */
using System.Linq;
using Microsoft.FSharp.Core;
using ModelCheckLib;

namespace App.ModelChecking
{
    internal static class TermRenderer
    {
        internal static string RenderTerm(bool b, TermCase t)
        {
            TermCase item;
            TermCase item2;
            Symbol item3;
            if (t is TermCase.App)
            {
                item2 = ((TermCase.App)t).item2;
                item = ((TermCase.App)t).item1;
            }
            else
            {
                item3 = ((TermCase.Sym)t).item;
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<Symbol, string>>(new PrintfFormat<FSharpFunc<Symbol, string>, Unit, string, string, Symbol>("%A"))
                    .Invoke(item3);
            }
            // b is passed as true only for argument positions, so an application there is
            // parenthesised while function positions are not: App(App(f,a),App(g,x)) renders as f
            // a (g x).
            if (b)
            {
                return string.Concat("(", string.Concat(new string[]
                {
                    RenderTerm(false, item),
                    " ",
                    RenderTerm(true, item2),
                    ")"
                }));
            }
            return string.Concat(new string[]
            {
                RenderTerm(false, item),
                " ",
                RenderTerm(true, item2)
            });
        }
    }
}
