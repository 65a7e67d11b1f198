/*
 * Checks that a 300 ms TimeLocker stays unexpired through a 400 ms pause and right after Resume,
 * then expires after 400 more ms.
 */
using System;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class TimeLockerTests
    {
        [Fact]
        public void PausedLockDoesNotExpireAndResumesWithThePauseAdded()
        {
            var locker = new TimeLocker(TimeSpan.FromMilliseconds(300));
            locker.Pause();
            Thread.Sleep(400);
            Assert.False(locker.IsExpired);
            locker.Resume();
            // Had the paused 400 ms counted, the 300 ms lock would already be expired here.
            Assert.False(locker.IsExpired);
            Thread.Sleep(400);
            Assert.True(locker.IsExpired);
        }
    }
}
