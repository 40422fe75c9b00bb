using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Zenject;


namespace ALVERIX.Utils
{
    /// <summary>
    /// Lowers the render rate when the user is idle. A coroutine on the host MonoBehaviour counts
    /// seconds without mouse, touch or scroll input, and after four seconds OnDemandRendering
    /// renders only every 20th frame. Input, any change to Enabled, or a scene load resets the
    /// timer and restores full rendering. Initialize must run, as Zenject does for IInitializable
    /// bindings, to start the coroutine and the scene hook, and the coroutine runs only while the
    /// host is active.
    /// </summary>
    public class FrameThrottler : IInitializable
    {
        private readonly MonoBehaviour _host;

        private const float _cooldownTimeout = 4;
        /// <summary>
        /// Against the 60 fps target, an interval of 20 renders about 3 frames per second while
        /// frame updates keep their full rate.
        /// </summary>
        private const int _idleRenderFrameInterval = 20;

        private bool _isFrameIntervalSet = false;
        private float _cooldownTimer;

        private bool _enabled = false;

        public bool IsFrameIntervalSet
        {
            get => _isFrameIntervalSet;
            set
            {
                _isFrameIntervalSet = value;
                // An interval of 0 renders every frame.
                OnDemandRendering.renderFrameInterval = value ? _idleRenderFrameInterval : 0;
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                // Any write to Enabled restarts the idle countdown and clears throttling; while
                // disabled, the coroutine stops counting, so throttling stays off.
                ResetCooldownTime();

                if (!value)
                {
                    IsFrameIntervalSet = false;
                }
            }
        }

        public FrameThrottler(MonoBehaviour monoBehaviour)
        {
            _host = monoBehaviour;

            Application.targetFrameRate = 60;
            IsFrameIntervalSet = false;
        }

        public void Initialize()
        {
            Enabled = true;

            SceneManager.sceneLoaded += OnSceneLoaded;

            _host.StartCoroutine(UpdateCoroutine());
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Each loaded scene starts unthrottled with a fresh countdown, and this also
            // re-enables a throttler that had been disabled.
            Enabled = true;
        }

        public void ResetCooldownTime()
        {
            IsFrameIntervalSet = false;
            _cooldownTimer = 0;
        }

        private static bool HasUserInput()
        {
            // Holding the left mouse button, any touch, or scrolling counts as input; plain mouse
            // movement does not.
            return Input.GetMouseButton(0) || Input.touchCount > 0 || Input.mouseScrollDelta.y != 0;
        }

        private IEnumerator UpdateCoroutine()
        {
            while (true)
            {
                if (Enabled)
                {
                    if (HasUserInput())
                    {
                        ResetCooldownTime();
                    }
                    else if (!IsFrameIntervalSet)
                    {
                        // Counting pauses once throttled, until input or an Enabled change clears
                        // it. At 60 fps, about 240 idle frames of roughly 0.0167 s each reach 4 s.
                        _cooldownTimer += Time.deltaTime;

                        if (_cooldownTimer >= _cooldownTimeout)
                        {
                            _cooldownTimer = 0;
                            IsFrameIntervalSet = true;
                        }
                    }
                }

                // Yielding null resumes the loop once per frame.
                yield return null;
            }
        }
    }
}
