/*
 * Base class shared by the animation actions: it holds the timing state (ElapsedTime, Duration,
 * IsComplete, NumLoops), the end behaviour, the completion callback and the easing math that
 * subclasses call from Update. Subclasses add to ElapsedTime each frame, turn it into an offset
 * with GetProportion, and on reaching Duration use ResetAction or ReverseAction according to
 * EndBehave. It also converts AnimType and EndBehaviour to and from the text used in layout XML,
 * throwing BadLayoutXML for unknown names.
 */
using System;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public abstract class TAction : Object, System.IDisposable
    {
        public enum AnimType
        {
            LINEAR,
            QUADRATIC,
            CUBIC,
            SINUSOIDAL,
            EXPONENTIAL,
            CIRCULAR
        }

        public enum EndBehaviour
        {
            STOP,
            LOOP,
            REVERSE,
            REVERSE_LOOP
        }

        private TimeSpan _ElapsedTime;

        public string Name;

        public delegate void OnActionComplete();

        public TimeSpan ElapsedTime
        {
            get { return _ElapsedTime; }
            set { _ElapsedTime = value; }
        }

        public OnActionComplete OnComplete { get; set; }

        public float Duration { get; set; }

        public bool IsComplete { get; set; }

        public EndBehaviour EndBehave { get; set; }

        public int NumLoops { get; set; }


        public override void Dispose()
        {
            _Disposed = true;
        }

        public abstract void Cancel();
        public abstract void Update(TimeSpan timeSinceUpdate);

        /// <summary>
        /// This returns the eased offset to add to the start value, not the proportion itself:
        /// progress is elapsed over Duration capped at 1, then reshaped per type. At progress 0.5
        /// the multiplier is 0.5 linear, 0.25 quadratic, 0.125 cubic, about 0.293 sinusoidal,
        /// 0.03125 exponential and about 0.134 circular; every type gives the full difference at
        /// progress 1.
        /// </summary>
        protected float GetProportion(float elapsedTime, AnimType type, float valueDifference)
        {
            var proportion = Math.Min(elapsedTime/Duration, 1.0f);

            switch (type)
            {
                case AnimType.QUADRATIC:
                    proportion *= proportion;
                    break;
                case AnimType.CUBIC:
                    proportion *= proportion*proportion;
                    break;
                case AnimType.SINUSOIDAL:
                    return -valueDifference* (float)Math.Cos(proportion *(Math.PI / 2)) + valueDifference;
                case AnimType.EXPONENTIAL:
                    // At progress 0 this gives 2^-10, about 0.001, so exponential easing starts
                    // just off the start value rather than on it.
                    proportion = (float)Math.Pow(2, 10 * (proportion - 1));
                    break;
                case AnimType.CIRCULAR:
                    // This equals difference times (1 - sqrt(1 - p²)), a quarter-circle ease-in.
                    return -valueDifference * ((float)Math.Sqrt(1 - proportion * proportion) - 1);
                default:
                    break;
            }

            return valueDifference*proportion;
        }

        public virtual void AddObject(object obj)
        {
        }

        public virtual TAction Copy()
        {
            return null;
        }

        /// <summary>
        /// Matching is case-insensitive, so "Linear" from ConvertAnimTypeToString and "LINEAR" both
        /// read back.
        /// </summary>
        public AnimType GetAnimTypeFromString(string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "linear":
                    return AnimType.LINEAR;
                case "quadratic":
                    return AnimType.QUADRATIC;
                case "cubic":
                    return AnimType.CUBIC;
                case "sinusoidal":
                    return AnimType.SINUSOIDAL;
                case "exponential":
                    return AnimType.EXPONENTIAL;
                case "circular":
                    return AnimType.CIRCULAR;
                default:
                    throw new BadLayoutXML($"Anim type not found - {value}");
            }
        }

        public EndBehaviour GetEndTypeFromString(string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "loop":
                    return EndBehaviour.LOOP;
                case "stop":
                    return EndBehaviour.STOP;
                case "reverse":
                    return EndBehaviour.REVERSE;
                // "reverseloop", the enum name "reverse_loop" that most ToXML methods write, and
                // "reversestop" all read as REVERSE_LOOP.
                case "reverseloop":
                case "reverse_loop":
                case "reversestop":
                    return EndBehaviour.REVERSE_LOOP;
                default:
                    throw new BadLayoutXML($"End behaviour not found - {value}");
            }
        }

        public string ConvertAnimTypeToString(AnimType type)
        {
            switch (type)
            {
                case AnimType.LINEAR: return "Linear";
                case AnimType.QUADRATIC: return "Quadratic";
                case AnimType.CUBIC: return "Cubic";
                case AnimType.SINUSOIDAL: return "Sinusoidal";
                case AnimType.EXPONENTIAL: return "Exponential";
                case AnimType.CIRCULAR: return "Circular";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), "AnimType given is invalid!");
            }
        }

        /// <summary>
        /// The text this produces reads back through GetEndTypeFromString; for example,
        /// "ReverseLoop" lowercases to "reverseloop".
        /// </summary>
        public string ConvertEndBehaviourToString(EndBehaviour type)
        {
            switch (type)
            {
                case EndBehaviour.LOOP: return "Loop";
                case EndBehaviour.STOP: return "Stop";
                case EndBehaviour.REVERSE: return "Reverse";
                case EndBehaviour.REVERSE_LOOP: return "ReverseLoop";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), "End Behaviour given is invalid!");
            }
        }

        public abstract XElement ToXML();

        /// <summary>
        /// This gives the action's progress as elapsed seconds over Duration, passed through
        /// UsefulThings.Clamp with bounds 0 and 1; 1 s elapsed of a 2-second action gives 0.5.
        /// </summary>
        public static explicit operator float(TAction a)
        {
            return UsefulThings.Clamp((float) a.ElapsedTime.TotalSeconds/a.Duration, 0.0f, 1.0f);
        }

        /// <summary>
        /// NumLoops is not reset here, which lets the REVERSE end behaviour tell its first finish
        /// from its second.
        /// </summary>
        public virtual void ResetAction()
        {
            _ElapsedTime = TimeSpan.Zero;
            IsComplete = false;
        }

        public abstract void ReverseAction();
    }
}
