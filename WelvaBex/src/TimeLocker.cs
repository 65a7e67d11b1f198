/*
 * Runs a countdown that expires LockTime after the last reset, with time spent paused pushing the
 * expiry later. ExpiredTime adds the total paused span to the stored expiry. Pause records when it
 * stopped, and Resume adds the time since then to that span. Reading IsExpired compares a moment
 * against the shifted expiry and, when AutoReset is set, restarts the countdown as a side effect
 * of the read. Both Reset overloads clear the paused span and leave the timer running.
 */
using System;

public class TimeLocker
{
    private DateTime _expiredTime = DateTime.MinValue;
    private TimeSpan _pausedTime = TimeSpan.Zero;
    /// <summary>
    /// Read only while paused, and Pause always sets it before IsRunning turns false, so this
    /// initial value is never used.
    /// </summary>
    private DateTime _pauseTime = DateTime.Now;

    public TimeLocker(TimeSpan lockTime)
    {
        this.AutoReset = false;
        this.Reset(lockTime);
        this.IsRunning = true;
    }

    public TimeLocker(TimeSpan lockTime, bool autoReset)
    {
        this.AutoReset = autoReset;
        this.Reset(lockTime);
        this.IsRunning = true;
    }

    public bool AutoReset { get; set; }

    public DateTime ExpiredTime
    {
        // Example: a reset at 10:00:00 with a 60 s lock stores 10:01:00; after a 20 s pause the
        // expiry reads as 10:01:20.
        get => 
            (this._expiredTime + this._pausedTime);
        private set => 
            this._expiredTime = value;
    }

    public bool IsExpired
    {
        // A paused timer is checked at the moment it paused, so it does not expire while paused.
        get
        {
            if ((this.IsRunning ? DateTime.Now : this._pauseTime) < this.ExpiredTime)
            {
                return false;
            }
            if (this.AutoReset)
            {
                this.Reset();
            }
            return true;
        }
    }

    public bool IsRunning { get; private set; }

    public TimeSpan LockTime { get; private set; }

    public void Pause()
    {
        if (this.IsRunning)
        {
            this.IsRunning = false;
            this._pauseTime = DateTime.Now;
        }
    }

    public void Resume()
    {
        if (!this.IsRunning)
        {
            this.IsRunning = true;
            // Each pause and resume cycle adds to the span until the next Reset clears it.
            this._pausedTime += DateTime.Now - this._pauseTime;
        }
    }

    public void Reset()
    {
        this.StartTime = DateTime.Now;
        this.ExpiredTime = this.StartTime.Add(this.LockTime);
        this._pausedTime = TimeSpan.Zero;
        this.IsRunning = true;
    }

    public void Reset(TimeSpan lockTime)
    {
        this.LockTime = lockTime;
        this.StartTime = DateTime.Now;
        this.ExpiredTime = this.StartTime.Add(this.LockTime);
        this._pausedTime = TimeSpan.Zero;
        this.IsRunning = true;
    }

    public DateTime StartTime { get; private set; }
}
