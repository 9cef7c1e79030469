using System.Collections.Generic;
using System.Threading;
using WorkSheetConverterControl.Model;
using Xunit;

namespace Converter.Tests
{
    // The queue behind the Convert, Add References and Pause commands: one request at a time, in
    // order, held while paused. (The requests themselves call ConverterLoader, which needs WPF.)
    public class RequestQueueTests
    {
        [Fact]
        public void PausedQueueHoldsRequestsUntilResumed()
        {
            var queue = new RequestQueue();
            var ran = new List<int>();
            queue.IsPaused = true;

            queue.QueueRequest(() => ran.Add(1));
            queue.QueueRequest(() => ran.Add(2));

            Thread.Sleep(300);
            Assert.Empty(ran);

            queue.IsPaused = false;

            Assert.True(queue.WaitForEmpty(10000));
            Assert.Equal(new[] { 1, 2 }, ran);
            queue.Close(() => { });
        }

        // A request that throws is dropped and the next one still runs.
        [Fact]
        public void FailingRequestDoesNotStopTheQueue()
        {
            var queue = new RequestQueue();
            var ran = false;

            queue.QueueRequest(() => throw new System.InvalidOperationException());
            queue.QueueRequest(() => ran = true);

            Assert.True(queue.WaitForEmpty(10000));
            Assert.True(ran);
            queue.Close(() => { });
        }

        // Closing (the window closing) drops what is still queued and runs only the closing
        // request; afterwards nothing is accepted.
        [Fact]
        public void ClosingRunsOnlyTheClosingRequest()
        {
            var queue = new RequestQueue();
            var ran = new List<string>();
            queue.IsPaused = true;
            queue.QueueRequest(() => ran.Add("queued"));

            queue.Close(() => ran.Add("closing"));

            Assert.True(queue.WaitForEmpty(10000));
            Assert.False(queue.QueueRequest(() => ran.Add("late")));
            Thread.Sleep(100);
            Assert.Equal(new[] { "closing" }, ran);
        }
    }
}
