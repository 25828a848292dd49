/*
 * Plays a sprite animation by stepping through an array of frame textures over time. The frames
 * come from a texture pack whose file names are built from a format string, from a caller's array,
 * or from a parsed package that XMLToParsedPackage builds from layout XML. Update advances a
 * fractional frame counter by fps times elapsed seconds, then applies the end behaviour and clamps
 * the counter to the inclusive frame bounds. It then runs the frame actions of any frames it
 * passed over, shows the new frame through SetFrame and finally raises OnAnimComplete. Replacing
 * the frames resets the bounds to the full range and clears every frame action, so actions have to
 * be added after the frames are set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Graphics.Sprites
{
    /// <summary>
    /// Ties a callback to one frame index. After Dispose the callback is null, so a disposed action
    /// must not be left in a sprite's list.
    /// </summary>
    internal class FrameAction : Object
    {
        private Action<AnimSprite> _OnFrameAction;

        public int Frame { get; }
        public Action<AnimSprite> OnFrameAction => _OnFrameAction;

        /// <summary>
        /// When true, Update or SetFrame removes the action from the sprite's list right after
        /// running it, which makes it a one-shot action.
        /// </summary>
        public bool ShouldRemove { get; }

        public FrameAction(int frame, Action<AnimSprite> onFrame, bool shouldRemove)
        {
            Frame = frame;
            _OnFrameAction = onFrame;
            ShouldRemove = shouldRemove;
        }

        public override void Dispose()
        {
            _OnFrameAction = null;
        }
    }

    public class AnimSprite : Sprite
    {
        /// <summary>
        /// Update wraps the counter for LOOP_AT_END, stops playing for STOP_AT_END, and for
        /// STOP_AND_HIDE also sets Visible to false.
        /// </summary>
        public enum EndAnimBehaviour
        {
            LOOP_AT_END,
            STOP_AT_END,
            STOP_AND_HIDE,
            NUM_BEHAVIOURS
        }

        public enum AnimState
        {
            STOPPED,
            PLAYING
        }

        internal const string PARSEDPACKAGENAME = "AnimSprite";

        #region Delegates

        public delegate void OnAnimCompleteDel(AnimSprite sprite);

        #endregion

        /// <summary>
        /// Several actions may share a frame; they run in the order they were added.
        /// </summary>
        private readonly List<FrameAction> _FrameActions = new List<FrameAction>();

        /// <summary>
        /// Frames per second. A negative value plays backwards: Restart starts from the upper bound
        /// and Update walks frames downwards. A value near zero pauses updates through
        /// IsUpdatePaused.
        /// </summary>
        private double _AnimFps;

        private AnimState _AnimState;

        /// <summary>
        /// Precise animation controller
        /// </summary>
        private double _CurrentFrame;

        private Texture _CurrentFrameTexture;

        private EndAnimBehaviour _EndAnimBehaviour;

        private Texture[] _Frames;

        /// <summary>
        /// Both bounds are inclusive frame indices into _Frames.
        /// </summary>
        private short _LowerFrameBound;

        private short _UpperFrameBound;

        public OnAnimCompleteDel OnAnimComplete;

        public AnimSprite(string texturePackName, int frames, string format = "{0}", int formatStartFrame = 0)
            : base(false)
        {
            SetTexturePack(texturePackName, frames, format, formatStartFrame);
            Playing = false;
            UpdateResume();
        }

        public AnimSprite(int zOffset, Texture[] frames) : base(false)
        {
            Z = zOffset;
            SetCustomFrames(frames);
            Playing = false;
            UpdateResume();
        }

        /// <summary>
        /// Collects the package values into locals first, because the texture pack, current frame
        /// and bounds are applied only after all keys are read. If both TPFCount and FList are
        /// present, SetTexturePack runs last and replaces the custom frames.
        /// </summary>
        public AnimSprite(ParsedPackage package) : base(package, true)
        {
            var packName = "";
            var numFrames = -1;
            var format = "";
            var startFrame = -1;
            var currentFrame = 0;
            short lowerBound = 0;
            short upperBound = -1;

            // The casts match the types XMLToParsedPackage stores for each key. Keys not listed
            // here, such as the base sprite's, fall through the switch.
            foreach (var tuple in package.Values)
            {
                switch (tuple.Item1)
                {
                    case "TP":
                        packName = (string) tuple.Item2;
                        break;

                    case "TPFCount":
                        numFrames = (int) tuple.Item2;
                        break;

                    case "TPFormat":
                        format = (string) tuple.Item2;
                        break;

                    case "TPFormatStart":
                        startFrame = (int) tuple.Item2;
                        break;

                    case "FList":
                        SetCustomFrames(
                            ((List<string>) tuple.Item2).Select(a => TextureManager.GetTexture(a, true)).ToArray());
                        break;

                    case "Playing":
                        Playing = (bool) tuple.Item2;
                        break;

                    case "EBehaviour":
                        EndBehaviour = (EndAnimBehaviour) (short) tuple.Item2;
                        break;

                    case "FPS":
                        _AnimFps = (double) tuple.Item2;
                        break;

                    case "CFrame":
                        currentFrame = (int) tuple.Item2;
                        break;

                    case "FBL":
                        lowerBound = (short) tuple.Item2;
                        break;

                    case "FBU":
                        upperBound = (short) tuple.Item2;
                        break;
                }
            }

            // A numFrames of -1 means no TexturePack element was parsed.
            if (numFrames != -1)
            {
                SetTexturePack(packName, numFrames, format, startFrame);
            }

            if (_Frames != null)
            {
                _CurrentFrame = currentFrame;
                _LowerFrameBound = lowerBound;
                // An upperBound of -1 means no FrameBounds element was parsed, so the upper bound
                // set from the frame count is kept.
                if (upperBound > -1)
                {
                    _UpperFrameBound = upperBound;
                }

                // Unlike SetCurrentFrame, this path does not clamp the stored frame. SetFrame just
                // ignores an index outside the array.
                SetFrame((int) _CurrentFrame);
            }

            UpdateResume();
        }

        /// <summary>
        /// Element names are compared in lower case, so TexturePack and texturepack match alike.
        /// The key/value tuples are appended after the base Sprite values and are read back by the
        /// package constructor.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            var package = Sprite.XMLToParsedPackage(node);

            var packageValues = new List<Tuple<string, object>>();

            foreach (var element in node.Elements())
            {
                var name = element.Name.ToString().ToLowerInvariant();

                switch (name)
                {
                    case "texturepack":
                        // NumFrames is required. Format defaults to "{0}" and FormatStartFrame
                        // defaults to 0.
                        packageValues.Add(new Tuple<string, object>("TP", ParsedObject.GetAttribute("PackName", element, PARSEDPACKAGENAME)));

                        if (!ParsedObject.AttributeExists(element, "NumFrames"))
                            throw new BadLayoutXML("NumFrames needs to be defined for TexturePack in AnimSprite");

                        packageValues.Add(new Tuple<string, object>("TPFCount", int.Parse(ParsedObject.GetAttribute("NumFrames", element, PARSEDPACKAGENAME))));
                        packageValues.Add(new Tuple<string, object>("TPFormat", element.Attribute("Format") == null ? "{0}" : element.Attribute("Format").Value));
                        packageValues.Add(new Tuple<string, object>("TPFormatStart", element.Attribute("FormatStartFrame") == null ? 0 : int.Parse(element.Attribute("FormatStartFrame").Value)));
                        break;

                    case "framelist":

                        if(!element.Elements().Any()) throw new BadLayoutXML("No frames have been defined");
                        // The text of each child element becomes one texture name, in document
                        // order.
                        var frameList = element.Elements().ToList().Select(t => t.Value).ToList();

                        packageValues.Add(new Tuple<string, object>("FList", frameList));
                        break;

                    case "isplaying":
                        packageValues.Add(new Tuple<string, object>("Playing", bool.Parse(element.Value)));
                        break;

                    case "endbehaviour":
                        // The value must be an enum member name such as LOOP_AT_END. It is stored
                        // as a short, and the constructor casts it back.
                        packageValues.Add(new Tuple<string, object>("EBehaviour",
                            (short) (int) Enum.Parse(typeof (EndAnimBehaviour), element.Value)));
                        break;

                    case "fps":
                        // Invariant culture makes "12.5" parse the same on every locale.
                        packageValues.Add(new Tuple<string, object>("FPS",
                            double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;

                    case "currentframe":
                        packageValues.Add(new Tuple<string, object>("CFrame", int.Parse(element.Value)));
                        break;

                    case "framebounds":

                        if (!element.Attributes().Any()) throw new BadLayoutXML("FrameBounds needs LowerBound and UpperBound attributes");
                        // Both attributes are read as shorts; the check above only requires that
                        // the element has at least one attribute.
                        packageValues.Add(new Tuple<string, object>("FBL",
                            short.Parse(element.Attribute("LowerBound").Value)));
                        packageValues.Add(new Tuple<string, object>("FBU",
                            short.Parse(element.Attribute("UpperBound").Value)));
                        break;
                }
            }

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(packageValues);

            return package;
        }

        [PreserveAttribute]
        public AnimSprite() : base(false)
        {
            UpdateResume();
        }

        /// <summary>
        /// Used to draw the sprite
        /// </summary>
        public override Texture Texture => _CurrentFrameTexture;

        public virtual double Fps
        {
            get { return _AnimFps; }
            set { _AnimFps = value; }
        }

        /// <summary>
        /// Write-only. It resets the bounds to the whole new array, clamps the current frame into
        /// them and clears all frame actions.
        /// </summary>
        public virtual Texture[] Frames
        {
            set { SetCustomFrames(value); }
        }

        /// <summary>
        /// Do not define 0 &lt; _FrameBounds whilst playing, this will cause undefined crashing behaviour
        /// </summary>
        public virtual short LowerFrameBound
        {
            get { return _LowerFrameBound; }
            set
            {
                // Only values from 0 to the last frame index pass; with no frames loaded, only the
                // sign is checked. The current frame is raised to the new bound, but the bound is
                // not compared with UpperFrameBound.
                if (value < 0) throw new ArgumentOutOfRangeException("value", "LowerFrameBound needs to be greater than 0");
                if (_Frames != null && value >= _Frames.Length) throw new ArgumentOutOfRangeException("value", "LowerFrameBound needs to be smaller than the number of frames");

                _LowerFrameBound = value;
                if (_CurrentFrame < _LowerFrameBound)
                {
                    _CurrentFrame = _LowerFrameBound;
                }
            }
        }

        /// <summary>
        /// Do not define _FrameBounds &gt; MaxFrameIndex whilst playing, this will cause undefined crashing behaviour
        /// </summary>
        public virtual short UpperFrameBound
        {
            get { return _UpperFrameBound; }
            set
            {
                // Same range rule as the lower bound. The current frame is lowered to the new
                // bound if it is above it.
                if(value < 0) throw new ArgumentOutOfRangeException("value", "UpperFrameBound needs to be greater than 0");
                if (_Frames != null && value >= _Frames.Length) throw new ArgumentOutOfRangeException("value", "UpperFrameBound needs to be smaller than the number of frames");

                _UpperFrameBound = value;
                if (_CurrentFrame > _UpperFrameBound)
                {
                    _CurrentFrame = _UpperFrameBound;
                }
            }
        }

        public virtual EndAnimBehaviour EndBehaviour
        {
            get { return _EndAnimBehaviour; }
            set { _EndAnimBehaviour = value; }
        }

        public virtual bool Playing
        {
            get { return _AnimState == AnimState.PLAYING; }
            set { _AnimState = value == true ? AnimState.PLAYING : AnimState.STOPPED; }
        }

        public virtual double CurrentFrame
        {
            get { return _CurrentFrame; }
            // Goes through SetCurrentFrame, so the value is clamped to the bounds, and the frame's
            // texture and actions apply at once.
            set { SetCurrentFrame(value); }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (IsDisposed()) return;

            if (_AnimState == AnimState.PLAYING)
            {
                // Integer frame shown before this tick, used to detect a frame change.
                var precise = (int) _CurrentFrame;
                var callonComplete = false;
                
                // For example, 12 fps with 0.25 seconds elapsed advances the counter by 3 frames.
                _CurrentFrame += _AnimFps * timeSinceLastUpdate.TotalSeconds;

                //Clamp behaviour
                switch (_EndAnimBehaviour)
                {
                    case EndAnimBehaviour.LOOP_AT_END:
                        // The counter may rest anywhere up to upper + 1, because the integer part
                        // of any value in [upper, upper + 1) still shows the upper frame. With
                        // bounds 0 and 9 the span is 10, so a counter of 11.3 wraps to 1.3.
                        if (_CurrentFrame > _UpperFrameBound + 1)
                        {
                            callonComplete = true;
                            while (_CurrentFrame > _UpperFrameBound + 1)
                            {
                                _CurrentFrame -= _UpperFrameBound + 1 - _LowerFrameBound;
                            }
                        }

                        // This case covers backward play: with bounds 0 and 9, a counter of -0.5
                        // wraps to 9.5.
                        if (_CurrentFrame < _LowerFrameBound)
                        {
                            callonComplete = true;
                            while (_CurrentFrame < _LowerFrameBound)
                            {
                                _CurrentFrame += _UpperFrameBound + 1 - _LowerFrameBound;
                            }
                        }

                        break;

                    case EndAnimBehaviour.STOP_AT_END:
                    case EndAnimBehaviour.STOP_AND_HIDE:
                        // With upper bound 9, a counter of 9.4 keeps playing on frame 9, while
                        // 10.1 stops. The counter is left outside the bounds, but the clamp below
                        // still shows the last frame.
                        if (_CurrentFrame < _LowerFrameBound || _CurrentFrame > _UpperFrameBound)
                        {
                            Playing = false;
                            callonComplete = true;

                            if (_EndAnimBehaviour == EndAnimBehaviour.STOP_AND_HIDE)
                            {
                                Visible = false;
                            }
                        }
                        break;
                }

                //Set frames
                var newFrame = (int) UsefulThings.Clamp(_CurrentFrame, _LowerFrameBound, _UpperFrameBound);

                // newFrame is the counter clamped to the bounds and then truncated.
                if (precise != newFrame)
                {
                    // Walks the skipped frames between the old and the new one to run their
                    // actions; the new frame's own actions run in SetFrame. One-shot actions are
                    // removed once they have run.
                    var prevFrame = Fps > 0 ? precise + 1 : precise - 1;
                    if (prevFrame > _UpperFrameBound) prevFrame = _LowerFrameBound;
                    if (prevFrame < _LowerFrameBound) prevFrame = _UpperFrameBound;
                    // Traced with fps above zero, bounds 0 and 9, precise 8 and a newFrame of 1
                    // after a wrap: the loop runs the actions of frames 9 and 0, then SetFrame(1)
                    // runs frame 1's actions.
                    while (prevFrame != newFrame)
                    {
                        //Check our frame actions

                        foreach (var action in _FrameActions.Where(a => a.Frame == prevFrame).ToList())
                        {
                            // ToList takes a snapshot first, so removing one-shot actions inside
                            // this loop does not disturb the enumeration.
                            action.OnFrameAction(this);
                            if (action.ShouldRemove) _FrameActions.Remove(action);
                        }
                        // Moves in the play direction and wraps at the bounds so looping passes
                        // are covered.
                        prevFrame = Fps > 0 ? prevFrame + 1 : prevFrame - 1;
                        if (prevFrame > _UpperFrameBound) prevFrame = _LowerFrameBound;
                        if (prevFrame < _LowerFrameBound) prevFrame = _UpperFrameBound;
                    }

                    SetFrame(newFrame);
                }

                // Raised after the new frame is shown. It is raised once per tick, however many
                // loops the counter wrapped through.
                if (callonComplete)
                {
                    OnAnimComplete?.Invoke(this);
                }
            }

            // Runs whether or not the animation is playing.
            base.Update(timeSinceLastUpdate);
        }

        public void AddFrameAction(int frame, Action<AnimSprite> action, bool shouldRemove)
        {
            // The frame is checked against the whole frame array rather than the bounds, so frames
            // must already be loaded.
            if (frame < 0 || frame >= _Frames.Length) throw new ArgumentOutOfRangeException(nameof(frame), "The given frame for the frame action is invalid!");

            _FrameActions.Add(new FrameAction(frame, action, shouldRemove));

        }

        public void RemoveFrameActions(int frame)
        {
            // Disposes each matching action before removing it from the list; a frame with no
            // actions leaves the list unchanged.
            foreach (var frameAction in _FrameActions.Where(s => s.Frame == frame))
            {
                frameAction.Dispose();
            }

            _FrameActions.RemoveAll(s => s.Frame == frame);
        }

        public void RemoveAllFrameActions()
        {
            foreach (var frameAction in _FrameActions)
            {
                frameAction.Dispose();
            }
            _FrameActions.Clear();
        }

        /// <summary>
        /// If our fps are small then pause the update call
        /// </summary>
        /// <returns></returns>
        public override bool IsUpdatePaused()
        {
            // Any speed whose absolute value is below 0.001 frames per second counts as paused.
            return Math.Abs(_AnimFps) < 0.001f;
        }

        /// <summary>
        /// Each path is the pack name, a slash, the format applied to i plus the offset, and
        /// ".png". For example, pack "boom", format "f{0:00}", offset 1 and 3 frames give
        /// boom/f01.png, boom/f02.png and boom/f03.png. With frames set to 0, reading _Frames[0]
        /// throws IndexOutOfRangeException.
        /// </summary>
        public virtual void SetTexturePack(string texturePackName, int frames, string format = "{0}", int formatFrameOffset = 0)
        {
            if (!format.Contains("{0")) throw new ArgumentException("Format string must contain {0", nameof(format));
            _Frames = new Texture[frames];

            _LowerFrameBound = 0;
            for (var i = 0; i < frames; i++)
            {
                _Frames[i] = TextureManager.GetTexture(texturePackName + "/" + string.Format(format, (i+formatFrameOffset)) + ".png", true);
            }

            _UpperFrameBound = (short) (frames - 1);
            _CurrentFrameTexture = _Frames[0];
            _CurrentFrame = 0;
            base.Texture = _CurrentFrameTexture;

            RemoveAllFrameActions();
        }

        /// <summary>
        /// An index outside the array is silently ignored. Both the texture this class reports and
        /// the base texture are updated, and then this frame's actions run, including when the
        /// frame is set directly through CurrentFrame.
        /// </summary>
        internal virtual void SetFrame(int newFrame)
        {
            if (IsDisposed()) return;

            if (newFrame < 0 || newFrame >= _Frames.Length) return;

            _CurrentFrameTexture = _Frames[newFrame];
            base.Texture = _CurrentFrameTexture;

            foreach (var action in _FrameActions.Where(a => a.Frame == newFrame).ToList())
            {
                action.OnFrameAction(this);
                if(action.ShouldRemove) _FrameActions.Remove(action);
            }
        }

        /// <summary>
        /// The bounds are reset before SetCurrentFrame so that the clamp uses the new range.
        /// Actions are cleared only afterwards, so any old actions on the landing frame still run
        /// once.
        /// </summary>
        protected virtual void SetCustomFrames(Texture[] customFrames)
        {
            _Frames = customFrames;

            // The array is stored by reference, so Dispose later nulls the entries of the caller's
            // own array.
            SetAnimationFrameBounds(0, (short)(customFrames.Length - 1));
            SetCurrentFrame(_CurrentFrame);
            RemoveAllFrameActions();
        }

        /// <summary>
        /// With bounds 2 and 5, a frame of 7.3 becomes 5, and SetFrame shows frame 5.
        /// </summary>
        protected virtual void SetCurrentFrame(double frame)
        {
            _CurrentFrame = UsefulThings.Clamp(frame, LowerFrameBound, UpperFrameBound);
            SetFrame((int) _CurrentFrame);
        }

        /// <summary>
        /// Unlike the bound properties, this method neither validates the bounds nor moves the
        /// current frame into them.
        /// </summary>
        public virtual void SetAnimationFrameBounds(short lowerFrameBound, short upperFrameBound)
        {
            _LowerFrameBound = lowerFrameBound;
            _UpperFrameBound = upperFrameBound;
        }

        public override void SetTexture(string texture)
        {
            // A single texture cannot be set on an animation; frames come only from SetTexturePack
            // or custom frames.
            throw new Exception("This method is not valid on the AnimSprite class, use SetTexturePack instead");
        }

        public virtual void Restart()
        {
            // SetFrame is not called here, so the shown texture changes only once Update reaches a
            // different integer frame. Visible is not restored after STOP_AND_HIDE.
            _CurrentFrame = _AnimFps < 0 ? _UpperFrameBound : _LowerFrameBound;
            _AnimState = AnimState.PLAYING;
        }

        public override void Dispose()
        {
            // Nulls the entries in place, which also clears an array that was passed in through
            // custom frames.
            for (int i = 0; _Frames != null && i < _Frames.Length; i++)
            {
                _Frames[i] = null;
            }

            _CurrentFrameTexture = null;
            OnAnimComplete = null;
            foreach (var action in _FrameActions)
            {
                action.Dispose();
            }
            _FrameActions.Clear();

            base.Dispose();
        }

        protected override void PostCopyActions()
        {
            // Gives the copy its own frame array, so that the copy's Dispose, which nulls entries
            // in place, leaves the source sprite's frames untouched.
            var newFrames = new Texture[_Frames.Length];
            for (var i = 0; i < _Frames.Length; i++)
                newFrames[i] = _Frames[i];
            _Frames = newFrames;

            //Needs to be added to the list of all sprites that are rendered (so it gets rendered)
            if (_RegisteredWithGraphicsManager)
            {
                // Unregisters first when the flag is already set, so the copy is registered with
                // the GraphicsManager only once.
                GraphicsManager.UnRegisterSprite(this); //We've already been informed about a double add...
            }
            GraphicsManager.RegisterSprite(this);
            _RegisteredWithGraphicsManager = true;
        }
    }
}
