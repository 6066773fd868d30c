// Stand-in for UnityEngine.TestTools.UnityTest: NUnit runs the IEnumerator test method as a coroutine on a hidden
// object, stepping engine frames until it ends (at most 60 s of game time, 30 s of wall clock); its exceptions fail the test.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Builders;
using NUnit.Framework.Internal.Commands;

namespace UnityEngine.TestTools
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnityTestAttribute : NUnitAttribute, ISimpleTestBuilder, IImplyFixture, IWrapTestMethod
    {
        private readonly NUnitTestCaseBuilder builder = new NUnitTestCaseBuilder();

        // NUnit marks a method returning a value as not runnable; an enumerator is what this attribute runs.
        public TestMethod BuildFrom(IMethodInfo method, Test suite)
        {
            TestMethod test = builder.BuildTestMethod(method, suite, null);
            if (typeof(IEnumerator).IsAssignableFrom(method.ReturnType.Type) && method.GetParameters().Length == 0
                && test.RunState == RunState.NotRunnable)
            {
                test.RunState = RunState.Runnable;
                if (test.Properties.ContainsKey(PropertyNames.SkipReason)) test.Properties[PropertyNames.SkipReason].Clear();
            }
            return test;
        }

        public TestCommand Wrap(TestCommand command) { return new EnumeratorCommand(command.Test); }

        private sealed class EnumeratorCommand : TestCommand
        {
            private const float MaxGameSeconds = 60f;
            private const double MaxWallSeconds = 30.0;

            public EnumeratorCommand(Test test) : base(test) { }

            public override TestResult Execute(TestExecutionContext context)
            {
                TestMethod method = (TestMethod)Test;
                IEnumerator routine = (IEnumerator)method.Method.Invoke(context.TestObject, null);
                if (!StubHost.WasReset)
                {
                    string dir = Path.Combine(Path.GetTempPath(), "unitytest-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dir);
                    StubHost.ResetWorld(dir);
                }
                GameObject host = new GameObject("UnityTest Runner");
                host.keepOnReset = true;
                try
                {
                    Runner runner = host.AddComponent<Runner>();
                    Coroutine co = runner.StartCoroutine(routine);
                    double start = Time.unscaledTime;
                    Stopwatch wall = Stopwatch.StartNew();
                    while (co != null && !co.done)
                    {
                        // The time limits are fixed here: 60 s of unscaled game time or 30 s of
                        // real time. Unity takes a UnityTest's limit from a Timeout attribute on
                        // the test.
                        if (Time.unscaledTime - start > MaxGameSeconds || wall.Elapsed.TotalSeconds > MaxWallSeconds)
                        {
                            throw new TimeoutException("[UnityTest] " + method.Name + " did not finish in time");
                        }
                        StubHost.Step();
                        StubHost.IdleForRequests();
                    }
                    if (co != null && co.error != null) ExceptionDispatchInfo.Capture(co.error).Throw();
                }
                finally
                {
                    host.keepOnReset = false;
                    Object.DestroyImmediate(host);
                }
                if (context.CurrentResult.AssertionResults.Count > 0) context.CurrentResult.RecordTestCompletion();
                else context.CurrentResult.SetResult(ResultState.Success);
                return context.CurrentResult;
            }
        }

        internal sealed class Runner : MonoBehaviour { }
    }
}
