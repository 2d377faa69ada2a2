/*
 * Exercises motion actions by configuring each one on plain GameObjects and calling ExecuteAction
 * directly, stepping the host only where an action acts over later frames. At creates a named
 * object at a point, and Run executes an action a given number of times, reading one value after
 * each call to record the path. The second At overload also sets z, for the look-at case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>L2: motion actions.</summary>
    public class MotionTests : GameTest
    {
        private static GameObject At(string name, float x, float y)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.position = new Vector3(x, y);
            return gameObject;
        }

        private static List<float> Run(ActionBase action, int times, System.Func<float> read)
        {
            // The value is read after each ExecuteAction, so the list holds the state after calls
            // 1 to N and leaves out the starting state.
            return Enumerable.Range(0, times).Select(x => { action.ExecuteAction(); return read(); }).ToList();
        }

        [Fact]
        public void BackAndForthMovesTurnAtEachEnd()
        {
            var mover = At("Mover", 0, 0);
            mover.SetActive(false);
            var move = mover.AddComponent<MoveBackAndForth>();
            move.TransformToMove = mover.transform;
            move.Target = At("Target", 1, 0).transform;
            move.DeltaChange = 0.5f;
            var rotate = mover.AddComponent<RotateBackAndForth>();
            rotate.TransformToRotate = mover.transform;
            rotate.TargetRotation = new Vector3(0, 0, 90);
            rotate.DeltaChange = 0.5f;
            mover.SetActive(true);
            // Moving 0.5 per call toward x 1 reaches it on the second call, then turns back to 0
            // and out again. Rotation follows the same pattern toward 90 degrees, rounded to drop
            // float noise in eulerAngles.
            Assert.Equal(new[] { 0.5f, 1, 0.5f, 0, 0.5f }, Run(move, 5, () => mover.transform.position.x));
            Assert.Equal(new[] { 45f, 90, 45, 0, 45 }, Run(rotate, 5, () => (float)System.Math.Round(mover.transform.eulerAngles.z)));
        }

        [Fact]
        public void MoveTowardsStepsToItsTaggedTargetKeepingItsDistances()
        {
            var target = At("Target", 10, 0);
            target.tag = "Player";
            var body = At("Body", 0, 0).AddComponent<Rigidbody2D>();
            var move = body.gameObject.AddComponent<MoveTowards>();
            move.Rigidbody2D = body;
            move.Tag = "Player";
            // With speed 2, one action and a frame take the body from 0 to 2 toward the target at
            // 10. From 4.5 it then stays put with Distance 5.
            move.MovementSpeed = 2;
            move.Distance = 5;
            move.ExecuteAction();
            Host.Step();
            Assert.Equal(2, body.position.x, 3);
            body.position = new Vector2(4.5f, 0);
            move.ExecuteAction();
            Host.Step();
            Assert.Equal(4.5f, body.position.x, 3);

            // With the body at 9, one unit from the target and inside MinimumDistance 8, it moves
            // away: (9, 0) to (7.8, 1.6) is a displacement of (-1.2, 1.6), whose length 2 is the
            // movement speed.
            move.Distance = 0;
            move.MinimumDistance = 8;
            move.MinimumDistanceMultiplicator = 1;
            body.position = new Vector2(9, 0);
            move.ExecuteAction();
            Host.Step();
            Assert.Equal(new Vector3(7.8f, 1.6f), (Vector3)body.position);
        }

        [Fact]
        public void MiddleLerpAndPositionActionsFollowTheirTargets()
        {
            foreach (var x in new[] { 2f, 4f }) At("Pair", x, 0).tag = "Block";
            var mover = At("Mover", 0, 0).AddComponent<MoveToMiddleOfObjects>();
            mover.TransformToMove = mover.transform;
            mover.ObjectsTag = "Block";
            // The blocks at 2 and 4 have their middle at 3; one action takes the mover from 0 to
            // 0.9, part of the way there.
            mover.ExecuteAction();
            Assert.Equal(0.9f, mover.transform.position.x, 3);

            var lerp = At("Lerp", 0, 0);
            lerp.tag = "Respawn";
            var toPosition = lerp.AddComponent<LerpToPosition>();
            toPosition.TransformToLerp = lerp.transform;
            toPosition.DeltaRatio = 0.25f;
            var retarget = lerp.AddComponent<SetLerpToPositionTarget>();
            retarget.LerpToPositionGameObjectTag = "Respawn";
            retarget.TargetToSet = At("Goal", 0, 8).transform;
            // The retarget action finds the LerpToPosition through the "Respawn" tag and gives it
            // the goal at y 8. y reaches 6 after three frames and 8 after five more.
            retarget.ExecuteAction();
            toPosition.ExecuteAction();
            Host.Step(3);
            Assert.Equal(6, lerp.transform.position.y, 3);
            Host.Step(5);
            Assert.Equal(8, lerp.transform.position.y, 3);

            var set = lerp.AddComponent<SetPosition>();
            set.GameObjectToChangePosition = lerp;
            set.GameObjectToGetPosition = mover.gameObject;
            // SetPosition copies the mover's world position onto the lerp object.
            set.ExecuteAction();
            Assert.Equal(mover.transform.position, lerp.transform.position);
        }

        [Fact]
        public void RotationsTurnByTheirAnglesTowardTheirDirectionOrTarget()
        {
            var turner = At("Turner", 0, 0);
            var rotate = turner.AddComponent<Rotate>();
            rotate.TransformToRotate = turner.transform;
            rotate.Rotation = new Vector3(0, 0, 10);
            // A 10-degree turn with a randomization of up to 5 leaves z between 10 and 15.
            rotate.RandomizationOffsetMax = 5;
            rotate.ExecuteAction();
            Assert.InRange(turner.transform.eulerAngles.z, 10, 15);

            var heading = turner.AddComponent<RotateIntoMovementDirection>();
            heading.Transform = turner.transform;
            heading.LerpT = 1;
            // With a frame before and after the move to (1, 0), the action sees motion along +x;
            // with LerpT 1 it turns fully, to 90 degrees.
            Host.Step();
            turner.transform.position = new Vector3(1, 0);
            Host.Step();
            heading.ExecuteAction();
            Assert.Equal(90, turner.transform.eulerAngles.z, 2);

            var look = turner.AddComponent<LookAt>();
            look.GameObjectChangeLook = turner;
            look.GameObjectToLookAt = At("Sight", 1, 0, 5);
            look.ExecuteAction();
            Assert.Equal(Vector3.forward, turner.transform.rotation * Vector3.forward);
        }

        private static GameObject At(string name, float x, float y, float z)
        {
            var gameObject = At(name, x, y);
            gameObject.transform.position = new Vector3(x, y, z);
            return gameObject;
        }

        [Fact]
        public void ParallaxDockScaleAndCameraBorderPlaceTheirObjects()
        {
            var camera = At("Camera", 0, 0).AddComponent<Camera>();
            camera.tag = "MainCamera";
            var layer = At("Layer", 0, 0);
            var paralax = layer.AddComponent<ParalaxScrolling>();
            paralax.TransformToWatch = camera.transform;
            paralax.TransformToMove = layer.transform;
            paralax.MovementFactor = -0.5f;
            // A frame runs before the camera moves. The camera's 2-unit move times MovementFactor
            // -0.5 then puts the layer at -1.
            Host.Step();
            camera.transform.position = new Vector3(2, 0);
            paralax.ExecuteAction();
            Assert.Equal(-1, layer.transform.position.x, 3);

            var ship = At("Ship", 0, 0);
            var shipDock = At("Ship Dock", 0, 1).AddComponent<Dock>();
            shipDock.DockSide = DockPoint.Up;
            var station = At("Station", 5, 5);
            var stationDock = At("Station Dock", 5, 4).AddComponent<Dock>();
            stationDock.ParentTransform = station.transform;
            stationDock.transform.SetParent(station.transform);
            shipDock.ParentTransform = ship.transform;
            // SetDockBehaviour links both docks, and the opposite of the Up side is Down.
            shipDock.SetDockBehaviour(stationDock);
            Assert.Same(shipDock, stationDock.DockedBehaviour);
            Assert.Equal(DockPoint.Down, shipDock.OpposingDockPoint);
            // Docking moves the station, not the ship. Its dock sits 1 below it, so matching the
            // ship dock at (0, 1) puts the station at (0, 2).
            shipDock.ExecuteAction();
            Assert.Equal(shipDock.transform.position, stationDock.transform.position);
            Assert.Equal(new Vector3(0, 2), station.transform.position);

            var scale = layer.AddComponent<ChangeScale>();
            scale.TransformToChange = layer.transform;
            scale.TargetScale = new Vector3(3, 3, 3);
            scale.DeltaRatio = 0.5f;
            scale.RepititionDeltaTime = 0.1f;
            // Scaling toward 3 reaches 2 after five frames and 3 after ten.
            scale.ExecuteAction();
            Host.Step(5);
            Assert.Equal(2, layer.transform.localScale.x, 3);
            Host.Step(5);
            Assert.Equal(3, layer.transform.localScale.x, 3);

            var border = layer.AddComponent<PositionCameraBorder>();
            border.PlaceLeft = true;
            border.YOffset = 1;
            // PlaceLeft puts the layer at the world x of screen point (10, 0), and with YOffset 1
            // its y ends at -4.
            border.ExecuteAction();
            Assert.Equal(camera.ScreenToWorldPoint(new Vector3(10, 0)).x, layer.transform.position.x, 3);
            Assert.Equal(-4, layer.transform.position.y, 3);
        }
    }
}
