/*
 * Exercises the trigger framework on objects built in code. Triggers hold lists of actions,
 * actions can hold their own conditions, and conditions can be inverted or combined. Counter
 * builds a Rotate action that turns a fresh object one degree per run, and Count reads that angle
 * back, so the number of runs shows in a transform. Trigger adds a trigger of the given type and
 * hands it the actions. Several tests build their object inactive and activate it after setup, so
 * the awake and enable hooks see the finished configuration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityExtension.Components;
using UnityStandIn;
using Xunit;
using Assets.Trigger;

namespace Tests
{
    /// <summary>L1: actions, conditions and triggers on a built scene, frame by frame.</summary>
    public class TriggerTests : GameTest
    {
        /// <summary>
        /// A minimal change source: Change raises a change of "Points" for a NotifyChangeTrigger to
        /// hear.
        /// </summary>
        public class Score : NotifyPropertyComponent
        {
            public void Change() { NotifyPorpertyChanged("Points"); }
        }

        /// <summary>An action each run of which turns its object by one degree.</summary>
        private static Rotate Counter(GameObject owner)
        {
            var counter = owner.AddComponent<Rotate>();
            counter.TransformToRotate = new GameObject("Counted").transform;
            counter.Rotation = new Vector3(0, 0, 1);
            return counter;
        }

        /// <summary>
        /// Rounding absorbs float error in eulerAngles; since those angles lie in [0, 360), a count
        /// of 360 or more would read as a smaller number.
        /// </summary>
        private static int Count(Rotate counter) { return (int)Math.Round(counter.TransformToRotate.eulerAngles.z); }

        private static T Trigger<T>(GameObject owner, params ActionBase[] actions) where T : TriggerBase
        {
            var trigger = owner.AddComponent<T>();
            // The trigger gets a new list, so the caller's array is not shared with it.
            trigger.ActionsToExecute = new List<ActionBase>(actions);
            return trigger;
        }

        [Fact]
        public void AConditionTriggerRunsItsActionsThroughTheirConditionsOnItsEdges()
        {
            var watched = new GameObject("Watched");
            var scene = new GameObject("Scene");
            // Kept inactive until its condition, action and ExecuteStop are all set.
            scene.SetActive(false);
            var active = scene.AddComponent<CheckActive>();
            active.ObjectToCheck = watched;
            var body = scene.AddComponent<Rigidbody2D>();
            var kinematic = scene.AddComponent<ChangeRigidbodyKinematic>();
            kinematic.Rigidbody2D = body;
            kinematic.IsKinematic = true;
            var unblocked = scene.AddComponent<IsInputBlocked>();
            unblocked.InvertCondition = true;
            // The inverted IsInputBlocked holds while input is not blocked, so the action runs
            // only then.
            kinematic.Conditions.Add(unblocked);
            var trigger = Trigger<ConditionTrigger>(scene, kinematic);
            trigger.Conditions = new List<ConditionBase> { active };
            trigger.ExecuteStop = true;
            scene.SetActive(true);

            // On the rising edge the action sets isKinematic. After the test resets it to false,
            // three frames with the condition still true leave it false, so the action runs on the
            // edge only.
            Host.Step();
            Assert.True(body.isKinematic);
            body.isKinematic = false;
            Host.Step(3);
            Assert.False(body.isKinematic);

            // On the falling edge with ExecuteStop, the stop run leaves isKinematic false even
            // though the test had just set it to true.
            watched.SetActive(false);
            body.isKinematic = true;
            Host.Step();
            Assert.False(body.isKinematic);

            // With input blocked, the action's own condition fails and the rising edge changes
            // nothing. ExecuteAndForget then runs the action anyway.
            unblocked.IsBlocked = true;
            watched.SetActive(true);
            Host.Step();
            Assert.False(body.isKinematic);
            kinematic.ExecuteAndForget();
            Assert.True(body.isKinematic);
        }

        [Fact]
        public void WithContinuousCallsAConditionTriggerRunsEveryFrameAndAStopTriggerStops()
        {
            var scene = new GameObject("Scene");
            var counter = Counter(scene);
            var trigger = Trigger<ConditionTrigger>(scene, counter);
            trigger.Conditions = new List<ConditionBase>();
            // ContinuesCalls with an empty condition list runs the action every frame: four
            // frames, four degrees.
            trigger.ContinuesCalls = true;
            Host.Step(4);
            Assert.Equal(4, Count(counter));

            var attractor = scene.AddComponent<Attractor2D>();
            attractor.StartingPoint = scene.transform;
            attractor.RepeatRate = 0.02f;
            var invokes = 0;
            var stop = Trigger<OnAwake>(new GameObject("Stopper"), attractor);
            // A StopActions trigger stops the attractor's repeating invoke and calls none of its
            // UnityActions listeners.
            stop.TriggerExecutionType = TriggerExecutionType.StopActions;
            stop.UnityActions.AddListener(() => invokes++);
            attractor.ExecuteAction();
            stop.ExecuteActions();
            Assert.False(attractor.IsInvoking("AttractObjects"));
            Assert.Equal(0, invokes);
            // Rotate's StopAction returns false, which the event test below relies on.
            Assert.False(counter.StopAction());
        }

        [Fact]
        public void EachTriggerRunsItsActionsAtItsMoment()
        {
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            var counters = new List<Rotate>();
            foreach (var type in new[] { typeof(OnAwake), typeof(OnStart), typeof(OnEnabled), typeof(OnActivate), typeof(UpdateTrigger) })
            {
                var counter = Counter(scene);
                counters.Add(counter);
                var trigger = (TriggerBase)scene.AddComponent(type);
                trigger.ActionsToExecute = new List<ActionBase> { counter };
            }
            var unity = 0;
            scene.GetComponent<OnAwake>().UnityActions.AddListener(() => unity++);
            scene.SetActive(true);
            Host.Step(3);
            scene.SetActive(false);
            scene.SetActive(true);
            Host.Step(2);
            // Counts follow the type list. Awake and start run once each, and enable and activate
            // run on each of the two activations. Update runs on every stepped frame, 3 + 2. The
            // OnAwake listener fires once.
            Assert.Equal(new[] { 1, 1, 2, 2, 5 }, counters.ConvertAll(Count));
            Assert.Equal(1, unity);
        }

        [Fact]
        public void ButtonTriggersAndConditionsFollowTheVirtualButton()
        {
            var scene = new GameObject("Scene");
            var counters = new List<Rotate>();
            // Three "Jump" triggers, for press, down and up.
            foreach (var method in new[] { InputMethod.ButtonPress, InputMethod.ButtonDown, InputMethod.ButtonUp })
            {
                var counter = Counter(scene);
                counters.Add(counter);
                var trigger = Trigger<ButtonInputTriggerBase>(scene, counter);
                trigger.InputMethod = method;
                trigger.ButtonName = "Jump";
            }
            var held = scene.AddComponent<ButtonInputCondition>();
            held.ButtonName = "Jump";
            held.CheckButtonDown = true;
            Host.SetButton("Jump", true);
            Host.Step(3);
            Assert.True(held.Check());
            Host.SetButton("Jump", false);
            Host.Step(2);
            Assert.False(held.Check());
            // Press runs on each of the three held frames, while down and up run once each: 3, 1,
            // 1.
            Assert.Equal(new[] { 3, 1, 1 }, counters.ConvertAll(Count));
        }

        [Fact]
        public void CollisionTriggersAndTheCollisionConditionFollowTheirLayers()
        {
            var zone = new GameObject("Zone", typeof(BoxCollider2D));
            var enter = Counter(zone);
            var exit = Counter(zone);
            // Enter, exit and the condition all react to layer 8 only.
            Trigger<OnCollision>(zone, enter).LayerMask = 1 << 8;
            Trigger<OnCollisionExit>(zone, exit).LayerMask = 1 << 8;
            var touching = zone.AddComponent<CollisionCondition>();
            touching.LayerMask = 1 << 8;
            var other = new GameObject("Other", typeof(BoxCollider2D));
            Host.Step();
            other.transform.position = new Vector3(5, 0);
            Host.Step();
            // An overlap and separation on the default layer ran neither trigger.
            Assert.Equal(0, Count(enter) + Count(exit));

            // As a trigger collider on layer 8 that overlaps for two frames, the other object
            // satisfies the condition. Moving it away clears the condition, and each trigger has
            // then run once.
            other.layer = 8;
            other.GetComponent<BoxCollider2D>().isTrigger = true;
            other.transform.position = Vector3.zero;
            Host.Step(2);
            Assert.True(touching.Check());
            other.transform.position = new Vector3(5, 0);
            Host.Step();
            Assert.False(touching.Check());
            Assert.Equal(1, Count(enter));
            Assert.Equal(1, Count(exit));
        }

        [Fact]
        public void EventAndChangeTriggersRunOnTheirSourcesResults()
        {
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            var kinematic = scene.AddComponent<ChangeRigidbodyKinematic>();
            kinematic.Rigidbody2D = scene.AddComponent<Rigidbody2D>();
            var forward = scene.AddComponent<EventActionBase>();
            forward.ActionBaseToExecute = kinematic;
            var onSuccess = Counter(scene);
            var onFailure = Counter(scene);
            Trigger<EventActionTriggerBase>(scene, onSuccess).EventActionBase = forward;
            scene.GetComponent<EventActionTriggerBase>().ExecuteOnSuccess = true;
            var failure = Trigger<EventActionTriggerBase>(scene, onFailure);
            failure.EventActionBase = forward;
            failure.ExecuteOnStopFailure = true;
            scene.SetActive(true);
            // ExecuteAction succeeds and runs onSuccess once. The first StopAction, forwarded to
            // the kinematic action, runs neither trigger. The second, forwarded to the Rotate,
            // returns false as shown above, which is a stop failure and runs onFailure.
            forward.ExecuteAction();
            forward.StopAction();
            forward.ActionBaseToExecute = onSuccess;
            forward.StopAction();
            Assert.Equal(1, Count(onSuccess));
            Assert.Equal(1, Count(onFailure));

            var source = new GameObject("Source").AddComponent<Score>();
            var changed = Counter(scene);
            var notify = Trigger<NotifyChangeTrigger>(new GameObject("Notify"), changed);
            notify.INotifyChangedBehaviour = source;
            // RunOnStart gives one run at start, and the "Points" change gives one more: 2.
            notify.RunOnStart = true;
            Host.Step();
            source.Change();
            Assert.Equal(2, Count(changed));
            // A Rotate given as the source is not a change notifier; the next step records an
            // ArgumentException in the host's list.
            Trigger<NotifyChangeTrigger>(new GameObject("Wrong"), changed).INotifyChangedBehaviour = changed;
            Host.Step();
            Assert.IsType<ArgumentException>(Host.Exceptions[0]);
            Assert.Equal(0, Count(Counter(scene.AddComponent<EditorTriggerBase>().gameObject)));
        }

        [Fact]
        public void ConditionsCheckObjectsInputAndEachOther()
        {
            var scene = new GameObject("Scene");
            var any = scene.AddComponent<AreGameObjectsActive>();
            // AreGameObjectsActive holds only if some listed object is active. An empty list,
            // nulls and an inactive object all give false, and adding the active scene gives true.
            Assert.False(any.Check());
            any.GameObjects = new List<GameObject> { null, null };
            Assert.False(any.Check());
            var hidden = new GameObject("Hidden");
            hidden.SetActive(false);
            any.GameObjects = new List<GameObject> { null, hidden };
            Assert.False(any.Check());
            any.GameObjects.Add(scene);
            Assert.True(any.Check());

            var all = scene.AddComponent<ConditionAggreator>();
            // With no conditions the aggregator holds; with a failing member it fails.
            Assert.True(all.Check());
            var blocked = scene.AddComponent<IsInputBlocked>();
            blocked.ButtonName = ButtonNames.Fire2;
            all.ConditionBases = new List<ConditionBase> { any, blocked };
            Assert.False(all.Check());
            var block = scene.AddComponent<BlockInput>();
            block.ButtonName = ButtonNames.Fire2;
            // Blocking Fire2 makes IsInputBlocked true, so both members hold.
            block.ExecuteAction();
            Assert.True(all.Check());
            block.ButtonName = ButtonNames.Fire1;
            // Stopping with Fire1 leaves Fire2 blocked; only a stop on Fire2 releases it.
            block.StopAction();
            Assert.True(blocked.IsBlocked);
            block.ButtonName = ButtonNames.Fire2;
            block.StopAction();
            Assert.False(blocked.IsBlocked);
        }
    }
}
