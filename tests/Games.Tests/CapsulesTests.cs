/*
 * Drives the Capsules camera scene through HostRun command strings and checks the camera's
 * orthographic size and the two-finger swipe events the scene raises. The swipe tests share
 * Swipes, which must be called before any touch command so the listener is already registered when
 * events fire.
 */
using System.Collections.Generic;
using Capsules;
using Host.Scenes;
using UnityEngine;
using Xunit;
using Zenject;

namespace Games.Tests
{
    public class CapsulesTests
    {
        [Fact]
        public void PinchAndScrollZoomTheCameraWithinItsLimits()
        {
            var run = new HostRun(CapsulesScenes.Camera);
            var camera = Camera.main;
            // Pinching from 100 to 140 pixels apart is expected to give size 2. The small 140 to
            // 138 pinch then lands on 3, two scrolls down give 10, and one scroll up gives 5.
            run.Do("pinch 360 640 100 140 0.2");
            Assert.Equal(2f, camera.orthographicSize, 3);
            run.Do("pinch 360 640 140 138 0.1");
            Assert.Equal(3f, camera.orthographicSize, 3);
            run.Do("scroll -1", "scroll -1");
            Assert.Equal(10f, camera.orthographicSize, 3);
            run.Do("scroll 1");
            Assert.Equal(5f, camera.orthographicSize, 3);
        }

        static List<string> Swipes(HostRun run)
        {
            var seen = new List<string>();
            var events = Object.FindObjectOfType<SceneContext>().Container.Resolve<_Common.EventManager>();
            // Each event's SwipeDirection argument is cast to string and appended, so the returned
            // list grows as later commands fire events.
            events.StartListening(TwoFingerSwipeActionEventTrigger.twoFingerSwipeActionEventName, args => seen.Add((string)args["SwipeDirection"]));
            return seen;
        }

        [Fact]
        public void FastTwoFingerSwipeTriggersItsDirection()
        {
            var run = new HostRun(CapsulesScenes.Camera);
            var seen = Swipes(run);
            run.Do("touch2 300 600 400 600 0 -300 0.1");
            Assert.Equal(new[] { "down" }, seen);
            run.Do("touch2 300 600 400 600 0 300 0.1");
            Assert.Equal(new[] { "down", "up" }, seen);
        }

        [Fact]
        public void SlowSpreadOrSidewaysSwipesTriggerNothing()
        {
            var run = new HostRun(CapsulesScenes.Camera);
            var seen = Swipes(run);
            // Each command changes one thing from the fast swipe: a duration of 1 instead of 0.1,
            // fingers starting 700 apart instead of 100, or movement along x instead of y.
            run.Do("touch2 300 600 400 600 0 300 1", "touch2 0 600 700 600 0 300 0.1", "touch2 300 600 400 600 300 0 0.1");
            Assert.Empty(seen);
        }
    }
}
