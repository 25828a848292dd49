/*
 * Holds one achievement's progress: its platform ids, a current value that starts at the initial
 * value, and an ordered list of target values, each paired with a reached flag. Tuple is
 * immutable, so every flag change replaces the whole array slot rather than editing it.
 * SocialManager reads and writes the flags through the internal members while saving, loading and
 * awarding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Social
{
    public class Achievement : Object, INameable
    {
        public Achievement(string iosId, string androidId, string name, IList<double> targetValues, double intialValue = 0, object data = null)
        {
            IosId = iosId;
            AndroidId = androidId;
            Name = name;
            InitialValue = intialValue;
            CurrentValue = InitialValue;
            // One slot per target, with every flag false; a null targetValues list throws here.
            InternalTargetValues = new Tuple< double, bool>[targetValues.Count];
            for (int i = 0; i < targetValues.Count; i++)
                InternalTargetValues[i] = new Tuple<double, bool>(targetValues[i],false);
            Data = data;
        }

        /// <summary>
        /// Initial value of the achievement's progress
        /// </summary>
        public double InitialValue { get; set; }

        public double CurrentValue { get; set; }

        public double[] TargetValues
        {
            get
            {
                // Builds a fresh array on every read, so changing the result does not touch the
                // stored targets.
                return InternalTargetValues.Select(a => a.Item1).ToArray();
            }
        }

        internal Tuple<double, bool>[] InternalTargetValues;

        /// <summary>
        /// Any piece of data to carry along
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Name of Achievement
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// iOs ID
        /// </summary>
        public string IosId { get; set; }

        /// <summary>
        /// Android ID
        /// </summary>
        public string AndroidId { get; set; }

        public override void Dispose()
        {
            _Disposed = true;
            Data = null;
        }

        public virtual double[] GetLevelsAchieved()
        {
            // Returns only the targets whose flag is set, in stored order; SocialManager saves
            // just the count of these.
            return InternalTargetValues.Where(a => a.Item2).Select(a => a.Item1).ToArray();
        }

        public virtual void Reset()
        {
            CurrentValue = InitialValue;
            // Clears every flag while keeping each target value, after progress has gone back to
            // InitialValue.
            for (int i = 0; i < InternalTargetValues.Length; i++)
                InternalTargetValues[i] = new Tuple<double, bool>(InternalTargetValues[i].Item1,false);
        }

        internal void MarkLevelsAcheived(int levelCount)
        {
            // Flags the first levelCount targets in order; a count above the number of targets
            // throws IndexOutOfRangeException.
            for (int i = 0; i < levelCount; i++)
                InternalTargetValues[i] = new Tuple<double, bool>(InternalTargetValues[i].Item1, true);
        }

        internal Tuple<double, bool>[] GetTargetValues()
        {
            // Hands back the internal array itself, so callers see later flag changes and can
            // alter the stored slots.
            return InternalTargetValues;
        }
    }
}
