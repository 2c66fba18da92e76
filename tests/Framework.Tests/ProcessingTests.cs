/*
 * Checks how MultiProcess folds the progress of its child callbacks into one parent callback. In
 * step-by-step mode each child owns an equal share and finished children count in full. In
 * percent-limit mode each child moves the parent between two limits. In parallel mode the weighted
 * average of all children is used. Parent cancellation reaches every child, and
 * ProcessControlMultiCallBack fans each call out to all of its callbacks.
 */
using System.Collections.Generic;
using Quest.Toad.Processing;
using Quest.Toad.Processing.Callbacks;
using Xunit;

namespace Framework.Tests
{
    public class ProcessingTests
    {
        [Fact]
        public void StepByStepCountsEachProcessByItsWeight()
        {
            CallBack parent = new CallBack();
            List<string> texts = new List<string>();
            parent.TextChange += (sender, e) => texts.Add(e.Text);
            MultiProcess multiProcess = new MultiProcess(MultiProcessTypes.StepByStep, parent);
            // Three children of equal weight, so each full child is worth a third of the parent:
            // 100 / 3 gives 33.
            multiProcess.AddProcesses(3);
            multiProcess.BeginProcess();
            // After BeginProcess the first NextProcess returns the first child.
            Assert.Same(multiProcess[0], multiProcess.NextProcess());

            multiProcess[0].SendPercent(100);
            Assert.Equal(33, parent.CurrentPercent);
            ICallBack second = multiProcess.NextProcess();
            second.SendText("second");
            second.SendPercent(50);
            // 49 rather than 50 means each child's share is cut to a whole number before the
            // shares are added: 33 for the finished first child plus 16 for half of the second.
            Assert.Equal(49, parent.CurrentPercent);
            // The third child reports without NextProcess being called, and it becomes current:
            // both earlier children count as done, giving 33 + 33 + 33 = 99, and the next
            // NextProcess returns null.
            multiProcess[2].SendPercent(100);
            Assert.Equal(99, parent.CurrentPercent);
            Assert.Null(multiProcess.NextProcess());
            // SendText on a child is passed on to the parent's TextChange.
            Assert.Equal(new[] { "second" }, texts);

            // Only EndProcess lifts the parent to 100, and after that a late report from a child
            // leaves it there.
            multiProcess.EndProcess();
            Assert.Equal(100, parent.CurrentPercent);
            multiProcess[1].SendPercent(10);
            Assert.Equal(100, parent.CurrentPercent);
        }

        [Fact]
        public void APercentLimitEventFromTheNextProcessMovesToIt()
        {
            CallBack parent = new CallBack();
            MultiProcess multiProcess = new MultiProcess(MultiProcessTypes.StepByStepPercentLimit, parent);
            // The values are upper limits: child 0 covers 0 to 30, child 1 covers 30 to 70 and
            // child 2 covers 70 to 100.
            multiProcess.AddRangeProcess(30, 70, 100);
            multiProcess.BeginProcess();

            // Child 1 reports without NextProcess, so it becomes current: 30 + 50% of the 40-point
            // span gives 50.
            multiProcess[1].SendPercent(50);
            Assert.Equal(50, parent.CurrentPercent);
        }

        [Fact]
        public void NextProcessMovesThePercentLimit()
        {
            CallBack parent = new CallBack();
            MultiProcess multiProcess = new MultiProcess(MultiProcessTypes.StepByStepPercentLimit, parent);
            // BeginProcess is not called here, so the first NextProcess hands out child 0.
            multiProcess.AddRangeProcess(30, 70, 100);

            multiProcess.NextProcess().SendPercent(100);
            Assert.Equal(30, parent.CurrentPercent);
            multiProcess.NextProcess().SendPercent(50);
            Assert.Equal(50, parent.CurrentPercent);
            multiProcess.NextProcess().SendPercent(50);
            // Child 2 at 50% of its 70 to 100 span gives 70 + 15 = 85.
            Assert.Equal(85, parent.CurrentPercent);
        }

        [Fact]
        public void ParallelAveragesEveryProcessByWeight()
        {
            CallBack parent = new CallBack();
            MultiProcess multiProcess = new MultiProcess(MultiProcessTypes.Parallel, parent);
            // Weights 1 and 3 give the children a quarter and three quarters of the parent.
            multiProcess.AddRangeProcess(1, 3);
            multiProcess.BeginProcess();

            multiProcess[0].SendPercent(100);
            Assert.Equal(25, parent.CurrentPercent);
            multiProcess[1].SendPercent(20);
            // 100 × 1/4 + 20 × 3/4 = 25 + 15 = 40.
            Assert.Equal(40, parent.CurrentPercent);
            // Parallel children all run at once, so stepping with NextProcess is refused.
            Assert.Throws<System.NotSupportedException>(() => multiProcess.NextProcess());
        }

        [Fact]
        public void ACancelledParentShowsInEveryProcess()
        {
            CallBack parent = new CallBack();
            MultiProcess multiProcess = new MultiProcess(MultiProcessTypes.StepByStep, parent);
            multiProcess.AddProcesses(2);
            // Children read cancellation from the parent, even before BeginProcess has been
            // called.
            Assert.False(multiProcess[1].Cancelled);

            parent.Cancel();
            Assert.True(multiProcess[0].Cancelled);
            Assert.True(multiProcess[1].Cancelled);
        }

        [Fact]
        public void AMultiProcessWithoutProcessesCannotBegin()
        {
            // There is no parent and no child, and beginning with zero children throws.
            MultiProcess multiProcess = new MultiProcess(MultiProcessTypes.StepByStep);
            Assert.Throws<System.ApplicationException>(() => multiProcess.BeginProcess());
        }

        [Fact]
        public void ProcessControlMultiCallBackHandsEverythingToEachCallBack()
        {
            ProcessControlCallBack first = new ProcessControlCallBack();
            ProcessControlCallBack second = new ProcessControlCallBack();
            List<string> seen = new List<string>();
            first.CaptionChange += (sender, e) => seen.Add("1 caption " + e.Text);
            second.CaptionChange += (sender, e) => seen.Add("2 caption " + e.Text);
            second.TextChange += (sender, e) => seen.Add("2 text " + e.Text);
            ProcessControlMultiCallBack multi = new ProcessControlMultiCallBack(first, second);

            multi.SendCaption("c");
            multi.SendText("t");
            multi.SendPercent(42);
            // Captions go to both callbacks in constructor order. The text reaches only the second
            // callback's handler because only that callback subscribes to TextChange.
            Assert.Equal(new[] { "1 caption c", "2 caption c", "2 text t" }, seen);
            Assert.Equal(42, first.CurrentPercent);
            Assert.Equal(42, second.CurrentPercent);
            Assert.False(multi.Cancelled);
            second.Cancel();
            // Cancelling a single member makes the combined callback report Cancelled.
            Assert.True(multi.Cancelled);
        }
    }
}
