using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>L3 to L5: physics, camera, object, scene and application actions.</summary>
    public class ActionTests : GameTest
    {
        /// <summary>
        /// Builds a 2D body with a box collider at (x, y), setting the position on the Rigidbody2D,
        /// so the force and overlap tests can place bodies by coordinates.
        /// </summary>
        private static Rigidbody2D Body(float x, float y)
        {
            var body = new GameObject("Body", typeof(BoxCollider2D)).AddComponent<Rigidbody2D>();
            body.position = new Vector2(x, y);
            return body;
        }

        [Fact]
        public void ExplosionsPushAwayAndAttractorsPullUntilStopped()
        {
            // The blast point is at the origin, so near is one unit from it and far three units.
            // Both are inside the radius of 5. The expected speeds, 5 along +x against 2.5 along
            // +y, show the nearer body getting the larger push.
            var near = Body(1, 0);
            var far = Body(0, 3);
            var blast = new GameObject("Blast").AddComponent<AddExplosionForce2D>();
            blast.StartingPoint = blast.transform;
            blast.Radius = 5;
            // -1 sets every bit of the layer mask, so bodies on any layer are affected.
            blast.LayersToInclude = -1;
            blast.ForceMultiplicator = 10;
            blast.ForceMode2D = ForceMode2D.Impulse;
            blast.AddTorgue = true;
            blast.TorgueMultiplicator = 1;
            blast.ExecuteAction();
            Assert.Equal(new Vector3(5, 0), (Vector3)near.velocity);
            Assert.Equal(new Vector3(0, 2.5f), (Vector3)far.velocity);
            // With AddTorgue on, the far body also starts spinning; the test checks only the sign
            // of its angular velocity.
            Assert.True(far.angularVelocity > 0);

            // The attractor uses the blast object as its centre, with radius 2. Near, one unit
            // away, is inside it; far, three units away, is not, which is why far's x velocity
            // must stay 0 below.
            var pull = blast.gameObject.AddComponent<Attractor2D>();
            pull.StartingPoint = blast.transform;
            pull.Radius = 2;
            pull.LayersToInclude = -1;
            pull.ForceMultiplicator = 4;
            pull.RepeatRate = 0.1f;
            pull.ForceMode2D = ForceMode2D.Impulse;
            // Making the body kinematic and then stopping the action checks that StopAction
            // restores the old flag. Near must be dynamic again or the pull could not move it.
            var kinematic = near.gameObject.AddComponent<ChangeRigidbodyKinematic>();
            kinematic.Rigidbody2D = near;
            kinematic.IsKinematic = true;
            kinematic.ExecuteAction();
            Assert.True(near.isKinematic);
            kinematic.StopAction();
            Assert.False(near.isKinematic);
            // Clearing the explosion's velocity leaves the pull as the only source of motion, so a
            // negative x speed can only come from attraction towards the origin.
            near.velocity = Vector2.zero;
            pull.ExecuteAction();
            // Six frames let the pull, repeating every 0.1, act on near. The twenty frames after
            // StopAction check that the leftward speed it built, more than 2, remains.
            Host.Step(6);
            pull.StopAction();
            Host.Step(20);
            Assert.True(near.velocity.x < -2);
            Assert.Equal(0, far.velocity.x);

            // A pull off the world's origin turns nothing.
            var side = Body(2, 1);
            // Moving the centre to (0, 1) puts it level with side at (2, 1), so the pull points
            // straight along -x and should add no spin.
            blast.transform.position = new Vector3(0, 1);
            pull.ExecuteAction();
            Host.Step();
            Assert.True(side.velocity.x < 0);
            Assert.Equal(0, side.angularVelocity);
        }

        [Fact]
        public void CheckCollisionsLogsOverlappingColliders()
        {
            // Two unit boxes half a unit apart overlap. CheckCollisions is expected to write one
            // "Found bug" line for each of the two colliders.
            Body(0, 0);
            Body(0.5f, 0);
            var log = new StringWriter();
            var console = Console.Out;
            // Console output is captured in a StringWriter and put back before the assertion, so a
            // failing check does not leave later tests writing into the capture.
            Console.SetOut(log);
            new GameObject("Check").AddComponent<CheckCollisions>().ExecuteAction();
            Console.SetOut(console);
            Assert.Equal(2, log.ToString().Split('\n').Count(x => x.Contains("Found bug")));
        }

        [Fact]
        public void CameraActionsZoomAndKeepEveryTaggedObjectInView()
        {
            // Tagged MainCamera so that actions reading Camera.main find it.
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            var zoom = camera.gameObject.AddComponent<ChangeCameraOrthographicSize>();
            zoom.LerpToSize = 10;
            zoom.DeltaLerp = 0.5f;
            zoom.CameraLerpDeltaTime = 0.02f;
            // Lerping towards 10 with a factor of 0.5 brings the size from its starting 5 to the
            // target within three frames. After StopAction the size heads back: 7.5, halfway,
            // after one frame and 5 three frames later.
            zoom.ExecuteAction();
            Host.Step(3);
            Assert.Equal(10, camera.orthographicSize);
            zoom.StopAction();
            Host.Step();
            Assert.Equal(7.5f, camera.orthographicSize);
            Host.Step(3);
            Assert.Equal(5, camera.orthographicSize);

            // Every object tagged Block is to be kept in view, with the size changing in bounded
            // steps (DeltaSizeChange 1, MaxChange 2). The expected sizes, compared to three
            // decimals, record the widening over repeated calls for a 10-unit-wide sprite and a
            // shrink of 1.51 once the sprite is 1 by 1.
            var show = camera.gameObject.AddComponent<ZoomCameraToShowAllObjects>();
            show.Camera = camera;
            show.ObjectsTag = "Block";
            show.DeltaSizeChange = 1;
            show.MaxChange = 2;
            var wide = new GameObject("Wide").AddComponent<SpriteRenderer>();
            wide.tag = "Block";
            wide.sprite = new Sprite("Wide", new Vector2(10, 1));
            show.ExecuteAction();
            show.ExecuteAction();
            Assert.Equal(6, camera.orthographicSize, 3);
            show.ExecuteAction();
            Assert.Equal(7.3f, camera.orthographicSize, 3);
            wide.sprite = new Sprite("Small", new Vector2(1, 1));
            show.ExecuteAction();
            Assert.Equal(7.3f - 1.51f, camera.orthographicSize, 3);

            // SetMainCameraOnCanvas must put the MainCamera-tagged camera into the canvas's
            // worldCamera.
            var canvas = camera.gameObject.AddComponent<Canvas>();
            var place = camera.gameObject.AddComponent<SetMainCameraOnCanvas>();
            place.Canvas = canvas;
            place.ExecuteAction();
            Assert.Same(camera, canvas.worldCamera);

            // With no Block-tagged object left, the action is expected to have loaded the scene
            // named Startup one frame later.
            Object.DestroyImmediate(wide.gameObject);
            show.ExecuteAction();
            Host.Step();
            Assert.Equal("Startup", Host.ActiveScene.name);
        }

        [Fact]
        public void ObjectActionsDestroyDisableAndRunOtherActions()
        {
            var scene = new GameObject("Scene");
            var sprite = scene.AddComponent<SpriteRenderer>();
            var mesh = scene.AddComponent<MeshRenderer>();
            // Disable switches off sprite renderers, other renderers and behaviours, here
            // including itself. StopAction is still called on the now-disabled component. It must
            // re-enable the mesh renderer and the behaviour but leave the sprite renderer off.
            var disable = scene.AddComponent<Disable>();
            disable.SpriteRenderers = new List<SpriteRenderer> { sprite };
            disable.RenderersToDisable = new List<Renderer> { mesh };
            disable.MonoBehavioursToDisable = new List<Behaviour> { disable };
            disable.ExecuteAction();
            Assert.False(sprite.enabled || mesh.enabled || disable.enabled);
            disable.StopAction();
            Assert.True(mesh.enabled && disable.enabled);
            Assert.False(sprite.enabled);

            var tagged = new GameObject("Tagged") { tag = "Finish" };
            var toggle = scene.AddComponent<DisableGameObject>();
            toggle.GameObjectTag = "Finish";
            // With Alternate set, each call flips the active state. The first call, finding the
            // object by its Finish tag, deactivates it; the second, given the object directly,
            // activates it again.
            toggle.Alternate = true;
            toggle.ExecuteAction();
            Assert.False(tagged.activeSelf);
            toggle.GameObjectToDisable = tagged;
            toggle.ExecuteAction();
            Assert.True(tagged.activeSelf);

            var runTagged = scene.AddComponent<ExecuteActionsInGameObject>();
            // Without a tag the action has nothing to run and reports false. Once the tag points
            // at an object carrying a Rotate, it reports true and the 10-degree rotation runs.
            Assert.False(runTagged.ExecuteAction());
            runTagged.GameObjectTag = "Finish";
            var counted = tagged.AddComponent<Rotate>();
            counted.TransformToRotate = tagged.transform;
            counted.Rotation = new Vector3(0, 0, 10);
            Assert.True(runTagged.ExecuteAction());
            // Running every Rotate by its full type name turns the tagged object another 10
            // degrees, so the two rotations give the 20 degrees checked below.
            var ofType = scene.AddComponent<ExecuteActionsOfType>();
            ofType.TypeName = typeof(Rotate).FullName;
            ofType.ExecuteAction();
            // InvertAction's StopAction executes the wrapped action, so Disable runs again and the
            // mesh renderer it had re-enabled goes off.
            var invert = scene.AddComponent<InvertAction>();
            invert.ActionToInvert = disable;
            invert.StopAction();
            Assert.Equal(20, tagged.transform.eulerAngles.z, 2);
            Assert.False(mesh.enabled);

            var order = new List<int>();
            var events = scene.AddComponent<OrderedEvents>();
            // Listeners are attached to the second event before the first, yet the recorded order
            // is 1 then 2. The events fire by list position, not by when their listeners were
            // added.
            events.Events = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
            events.Events[1].AddListener(() => order.Add(2));
            events.Events[0].AddListener(() => order.Add(1));
            events.ExecuteAction();
            Assert.Equal(new[] { 1, 2 }, order);

            var destroy = scene.AddComponent<DestroyGameObject>();
            destroy.GameObjectToDestroy = tagged;
            // The destruction takes effect only after the frame: the object still converts to true
            // right after ExecuteAction and to false after one Host.Step.
            destroy.ExecuteAction();
            Assert.True(tagged);
            Host.Step();
            Assert.False(tagged);
        }

        [Fact]
        public void InvokedActionsRunAfterTheirDelayRepeatAndStopOnDisable()
        {
            var scene = new GameObject("Scene");
            var counted = scene.AddComponent<Rotate>();
            counted.TransformToRotate = new GameObject("Counted").transform;
            counted.Rotation = new Vector3(0, 0, 1);
            // Each Rotate call turns the Counted transform by 1 degree, so the rounded z angle
            // counts the invocations so far.
            var once = scene.AddComponent<InvokeActionBase>();
            once.ActionBaseToInvoke = counted;
            once.InSeconds = 0.1f;
            ((ActionBase)once).ExecuteAction();
            var repeat = scene.AddComponent<InvokeActionsBase>();
            // The null entry checks that an empty slot is passed over without stopping the action
            // in the next slot.
            repeat.ActionsToInvoke = new List<ActionBase> { null, counted };
            repeat.Repeating = true;
            repeat.Randomize = true;
            // Equal bounds fix the randomized delay at 0.2 seconds, so the timing stays
            // predictable even with Randomize on.
            repeat.MinSeconds = repeat.MaxSeconds = 0.2f;
            repeat.RepeatRate = 0.2f;
            ((ActionBase)repeat).ExecuteAction();
            // Nothing has run after four frames and one call lands in the fifth. Twenty-five
            // frames later the total is four calls.
            Host.Step(4);
            Assert.Equal(0, Math.Round(counted.TransformToRotate.eulerAngles.z));
            Host.Step(1);
            Assert.Equal(1, Math.Round(counted.TransformToRotate.eulerAngles.z));
            Host.Step(25);
            Assert.Equal(4, Math.Round(counted.TransformToRotate.eulerAngles.z));
            // Deactivating and reactivating the object must cancel the repeating invoke for good:
            // twenty-five more frames add no rotation.
            scene.SetActive(false);
            scene.SetActive(true);
            Host.Step(25);
            Assert.Equal(4, Math.Round(counted.TransformToRotate.eulerAngles.z));
        }

        [Fact]
        public void SceneActionsLoadKeepObjectsAndQuit()
        {
            // Scene 7 gets a builder that creates one object, so loading by index has a real scene
            // to switch to.
            Host.RegisterScene(7, "Seventh", () => new GameObject("In Seventh"));
            var loader = new GameObject("Loader").AddComponent<LoadLevel>();
            // kept is marked to survive loads. loader belongs to the old scene, so after the
            // switch it is gone while kept remains.
            var kept = new GameObject("Kept").AddComponent<DontDestroyOnLoad>();
            kept.GameObject = kept.gameObject;
            kept.ExecuteAction();
            loader.LevelInt = 7;
            loader.ExecuteAction();
            Host.Step();
            Assert.Equal("Seventh", Host.ActiveScene.name);
            Assert.True(kept);
            Assert.False(loader);

            // The second loader sits on the surviving object so it outlives its own loads. It
            // loads Startup by name, asynchronously, and Startup is expected at build index 0.
            loader = kept.gameObject.AddComponent<LoadLevel>();
            loader.LevelName = "Startup";
            loader.LoadAsynchron = true;
            loader.ExecuteAction();
            Host.Step();
            Assert.Equal(0, Host.ActiveScene.buildIndex);
            // CurrentLevel reloads the active scene: the camera found before the reload must be
            // destroyed, while the build index stays 0.
            loader.CurrentLevel = true;
            var startup = Object.FindObjectOfType<Camera>();
            loader.ExecuteAction();
            Host.Step();
            Assert.False(startup);
            Assert.Equal(0, Host.ActiveScene.buildIndex);

            kept.gameObject.AddComponent<Quit>().ExecuteAction();
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void ApplicationActionsSetTheirSettings()
        {
            var scene = new GameObject("Scene");
            // SetFPS sets the target frame rate and is expected to turn vertical sync off, since a
            // vSyncCount above 0 makes the engine ignore targetFrameRate.
            var fps = scene.AddComponent<SetFPS>();
            fps.FPS = 30;
            fps.ExecuteAction();
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(0, QualitySettings.vSyncCount);

            var slow = scene.AddComponent<SetTimeScale>();
            slow.TimeScale = 0.5f;
            // With AlternateStartStop, each call toggles: the first applies 0.5, the second
            // restores a time scale of 1.
            slow.AlternateStartStop = true;
            slow.ExecuteAction();
            Assert.Equal(0.5f, Time.timeScale);
            slow.ExecuteAction();
            Assert.Equal(1, Time.timeScale);

            var cursor = scene.AddComponent<ShowCursor>();
            // With Visible left at its default the cursor is hidden. The second call, with Visible
            // set, shows it again.
            cursor.ExecuteAction();
            Assert.False(Cursor.visible);
            cursor.Visible = true;
            cursor.ExecuteAction();

            // An EventSystem must exist so that EventSystem.current is set for the two selection
            // actions.
            new GameObject("Events").AddComponent<EventSystem>();
            var select = scene.AddComponent<EventSelectGameObject>();
            select.GameObject = scene;
            select.ExecuteAction();
            Assert.Same(scene, EventSystem.current.currentSelectedGameObject);
            // SelectControl selects the game object of the given Selectable, here a Button.
            var control = scene.AddComponent<SelectControl>();
            control.Selectable = new GameObject("Button").AddComponent<Button>();
            control.ExecuteAction();
            Assert.Same(control.Selectable.gameObject, EventSystem.current.currentSelectedGameObject);

            var color = scene.AddComponent<SetSpriteColor>();
            color.SpriteRenderers = new List<SpriteRenderer> { scene.AddComponent<SpriteRenderer>() };
            color.Color = Color.red;
            color.ExecuteAction();
            Assert.Equal(Color.red, color.SpriteRenderers[0].color);

            var process = scene.AddComponent<ProcessStart>();
            // "true" is a command that exits at once on Unix-like systems. ExecuteAction is
            // expected to report success in starting it.
            process.ProcessName = "true";
            Assert.True(process.ExecuteAction());
        }

        [Fact]
        public void ChangePitchRampsToItsMaximumAndBack()
        {
            // The pitch climbs from MinPitch by DeltaPitch per frame: 1 + 2 × 0.25 = 1.5 after two
            // frames, then it holds at MaxPitch 2. After StopAction it falls by the same steps and
            // holds at 1.
            var pitch = new GameObject("Engine").AddComponent<ChangePitch>();
            pitch.AudioSource = pitch.gameObject.AddComponent<AudioSource>();
            pitch.MaxPitch = 2;
            pitch.MinPitch = 1;
            pitch.DeltaPitch = 0.25f;
            pitch.ExecuteAction();
            Host.Step(2);
            Assert.Equal(1.5f, pitch.AudioSource.pitch);
            Host.Step(5);
            Assert.Equal(2, pitch.AudioSource.pitch);
            pitch.StopAction();
            Host.Step(6);
            Assert.Equal(1, pitch.AudioSource.pitch);
        }
    }
}
