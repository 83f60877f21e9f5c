/*
 * Races a sequence of F# async workflows and passes the value of the first one to finish to the
 * caller's success continuation. Choose wraps ChoiceWorkflows in FSharpAsync.FromContinuations.
 * When the returned async starts, ChoiceWorkflows creates one CancellationTokenSource, one shared
 * bool ref cell and one lock object, and starts every workflow under that token. Each started
 * workflow is Delay(Bind(w, CancelOthersContinuation)), so when w yields a value the shared token
 * is cancelled and TryCompleteFirst runs. TryCompleteFirst flips the shared flag under the lock
 * through CompletionFlag, and only the call that flips it forwards its value.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Threading;
namespace ModelCheckApp
{
    [AutoOpen]
    public static partial class AsyncChoice
    {
        /// <summary>
        /// Check-and-set on the shared completed cell: it returns true for the first caller and
        /// false for every later one. It is correct only when run under the shared lock, as
        /// TryCompleteFirst does; two unlocked callers could both read false and both return true.
        /// </summary>
        [Serializable]
        internal class CompletionFlag : FSharpFunc<Unit, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpRef<bool> completed;
            internal CompletionFlag(FSharpRef<bool> completed)
            {
                this.completed = completed;
            }
            public override bool Invoke(Unit unit)
            {
                if (completed.contents) {
                    return false;
                }
                completed.contents = true;
                return true;
            }
        }
        /// <summary>
        /// Runs f while holding the lock on lockObj.
        /// </summary>
        internal static T RunLocked<T>(object lockObj, FSharpFunc<Unit, T> f)
        {
            lock (lockObj) {
                // F# unit is passed as null, which is how the unit value is represented at
                // runtime.
                return f.Invoke(null);
            }
        }
        internal static void TryCompleteFirst<T>(FSharpFunc<T, Unit> cont, FSharpRef<bool> completed, object lockObj, T res)
        {
            // The winner is decided under the lock, but cont runs after the lock is released, so
            // the continuation never holds lockObj while it works. A workflow that finishes later
            // sees the flag already true and its result is dropped.
            if (RunLocked<bool>(lockObj, new AsyncChoice.CompletionFlag(completed))) {
                cont.Invoke(res);
                return;
            }
        }
        /// <summary>
        /// Runs once a workflow has produced its value. Cancel comes before the completion check
        /// and is called by winners and late finishers alike; calling Cancel again on an already
        /// cancelled source has no further effect.
        /// </summary>
        [Serializable]
        internal class CancelOthersContinuation<T> : FSharpFunc<T, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<T, Unit> cont;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CancellationTokenSource cts;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpRef<bool> completed;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public object lockObj;
            internal CancelOthersContinuation(FSharpFunc<T, Unit> cont, CancellationTokenSource cts, FSharpRef<bool> completed, object lockObj)
            {
                this.cont = cont;
                this.cts = cts;
                this.completed = completed;
                this.lockObj = lockObj;
            }
            public override FSharpAsync<Unit> Invoke(T result)
            {
                cts.Cancel();
                AsyncChoice.TryCompleteFirst<T>(cont, completed, lockObj, result);
                // Returns the empty async, so each started workflow ends with unit once its value
                // has been handled.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        [Serializable]
        internal class ChoiceWorkflowStarter<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<T, Unit> cont;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CancellationTokenSource cts;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpRef<bool> completed;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public object lockObj;
            public FSharpAsync<T> workflow;
            internal ChoiceWorkflowStarter(FSharpFunc<T, Unit> cont, CancellationTokenSource cts, FSharpRef<bool> completed, object lockObj, FSharpAsync<T> workflow)
            {
                this.cont = cont;
                this.cts = cts;
                this.completed = completed;
                this.lockObj = lockObj;
                this.workflow = workflow;
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<T, Unit>(this.workflow, new AsyncChoice.CancelOthersContinuation<T>(cont, cts, completed, lockObj));
            }
        }
        internal static FSharpAsync<Unit> CreateChoiceWorkflow<T>(FSharpFunc<T, Unit> cont, CancellationTokenSource cts, FSharpRef<bool> completed, object lockObj, FSharpAsync<T> workflow)
        {
            // Delay defers building the Bind until the async is actually started, so nothing about
            // the workflow runs at creation time.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncChoice.ChoiceWorkflowStarter<T>(cont, cts, completed, lockObj, workflow));
        }
        [Serializable]
        internal partial class ChoiceWorkflows<T> : FSharpFunc<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<System.OperationCanceledException, Unit>>, Unit>
        {
            public IEnumerable<FSharpAsync<T>> workflows;
            internal ChoiceWorkflows(IEnumerable<FSharpAsync<T>> workflows)
            {
                this.workflows = workflows;
            }
            /// <summary>
            /// Starts every workflow under one token source, one completion flag and one lock, so
            /// the first to finish delivers its result through cont and cancels the others.
            /// </summary>
            public override Unit Invoke(Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<System.OperationCanceledException, Unit>> conts)
            {
                // Fresh state for each start: every run of the async returned by Choose gets its
                // own token, flag and lock, so two runs of the same Choose result never share a
                // winner.
                CancellationTokenSource cts = new CancellationTokenSource();
                FSharpRef<bool> completed = new FSharpRef<bool>(false);
                object lockObj = new object();
                // The sequence is enumerated here, at start time, and each workflow is started on
                // the shared token. With an empty sequence nothing is started and no continuation
                // runs.
                foreach (FSharpAsync<T> w in workflows) {
                    FSharpAsync.Start(CreateChoiceWorkflow<T>(conts.Item1, cts, completed, lockObj, w), FSharpOption<CancellationToken>.Some(cts.Token));
                }
                return null;
            }
        }
        /// <summary>
        /// Example: over two workflows that finish after 50 ms and after 10 ms, the result is the
        /// 10 ms value, and the slower one is cancelled through the shared token.
        /// </summary>
        public static FSharpAsync<T> Choose<T>(IEnumerable<FSharpAsync<T>> workflows)
        {
            return FSharpAsync.FromContinuations<T>(new AsyncChoice.ChoiceWorkflows<T>(workflows));
        }
    }
}
