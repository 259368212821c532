/*
 * Holds a list of timed switch actions, each a time of day with one action per weekday. The copy
 * constructors duplicate both the time and the per-day array, so copies share no objects.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
    [Serializable()]
    public class TimedControl : List<TimedControlAction>
    {
        public TimedControl() { }
        public TimedControl(TimedControl other)
        {
            foreach (var otherItem in other)
            {
                Add(new TimedControlAction(otherItem));
            }
        }
    }

    [Serializable()]
    public class TimedControlAction
    {
        public TimedControlAction()
        {
            // Field initializers run before this body, so the seven-slot array already exists;
            // each day starts as DO_NOTHING.
            for (int i = 0; i < 7; i++)
            {
                actions[i] = Action.DO_NOTHING;
            }
        }

        public TimedControlAction(DayTime dayTime, Action[] actions)
        {
            // Copies the time and clones the array, so the caller's objects are not shared. A null
            // time (an unused action) stays null.
            this.dayTime = dayTime == null ? null : new DayTime(dayTime);
            this.actions = (Action[])actions.Clone();
        }

        public TimedControlAction(TimedControlAction other)
            : this(other.dayTime, other.actions)
        { }

        /// <summary>
        /// Unlike the constructor, this stores the time by reference while cloning the array, so
        /// later changes to the passed DayTime show up here.
        /// </summary>
        public void Assign(DayTime dayTime, Action[] actions)
        {
            this.dayTime = dayTime;
            this.actions = (Action[])actions.Clone();
        }

        [Serializable()]
        public class DayTime
        {
            public int hour;
            public int minute;

            public DayTime() { }
            public DayTime(int hour, int minute)
            {
                this.hour = hour;
                this.minute = minute;
            }
            public DayTime(DayTime other)
            {
                this.hour = other.hour;
                this.minute = other.minute;
            }
        }

        public enum Action
        {
            DO_NOTHING = 0,
            SWITCH_ON,
            SWITCH_OFF
        }
        /// <summary>
        /// A new action starts at 00:00, since both DayTime fields default to zero.
        /// </summary>
        public DayTime dayTime = new DayTime();    // null -> unused control action
        // actions for days (sunday as first position)
        public Action[] actions = new Action[7];
    }
}
