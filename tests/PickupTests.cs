/*
 * Tests pickups and movement modifiers in a running game. Each test moves one character into a
 * pickup, crate or zone, steps the host by whole frames, and then checks text, colliders, particle
 * systems, sprite colour and transforms. The constructor starts the game and steps 60 frames. It
 * then parks every character at (50, 50) and brings the first one back to (0, 3), above the origin
 * where tests place their objects. From then on, only that character touches them, and only once a
 * test moves it to the origin. Its pair partner is kept so that both members can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Scripts;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>G6: pickups, crates, ground and road zones and the timed speed changes.</summary>
    public class PickupTests : GameTest
    {
        /// <summary>
        /// The only character the tests move; every other character stays at (50, 50).
        /// </summary>
        private readonly MoveWithPositionDelta character;
        private readonly GameObject partner;

        public PickupTests()
        {
            StartGame();
            Host.Step(60);
            // Every character is moved away first, so no member of another pair is near a pickup
            // placed at the origin; the chosen one is then brought back.
            foreach (var other in Object.FindObjectsOfType<MoveWithPositionDelta>()) other.transform.position = new Vector3(50, 50);
            character = Object.FindObjectsOfType<MoveWithPositionDelta>()[0];
            character.transform.position = new Vector3(0, 3);
            partner = character.GetComponent<OnCollisionWithPair>().Pair;
        }

        private static MakeLove Love(Vector3 position)
        {
            // The first interactable prefab of the level generator is taken as the love pickup.
            // The single step lets its start-up code run before a test moves the character in, and
            // lets a pickup outside the camera remove itself.
            var love = Object.Instantiate(Object.FindObjectOfType<LevelGenerator>().InteractableObjects[0].Prefab).GetComponent<MakeLove>();
            love.transform.position = position;
            Host.Step();
            return love;
        }

        [Fact]
        public void MakeLoveCountsDownWhileACharacterStaysThenBothPartnersCelebrateAndItFadesAway()
        {
            var love = Love(Vector3.zero);
            character.transform.position = Vector3.zero;
            // After 26 frames in contact the label reads "2.00" and the warning is shown; the
            // countdown has started but not finished.
            Host.Step(26);
            Assert.Equal("2.00", love.Text.text);
            Assert.True(love.Warning.activeSelf);

            // Once the countdown ends, both partners lose their colliders and the smoke plays.
            // Twelve frames later the sprite alpha is at or below zero. Thirty frames after that
            // the object is destroyed, which Unity's bool conversion turns into false.
            Host.Step(100);
            Assert.False(character.GetComponent<PolygonCollider2D>().enabled);
            Assert.False(partner.GetComponent<PolygonCollider2D>().enabled);
            Assert.True(love.Smoke.isPlaying);
            Host.Step(12);
            Assert.True(love.GetComponent<SpriteRenderer>().color.a <= 0);
            Host.Step(30);
            Assert.False(love);
        }

        [Fact]
        public void LeavingStopsTheCountdownAndEntriesAreIgnoredFor04SecondsAfterADeath()
        {
            var love = Love(Vector3.zero);
            character.transform.position = Vector3.zero;
            // Ten frames inside and then two frames away: the label is cleared and the warning
            // hidden, so leaving stops the countdown.
            Host.Step(10);
            character.transform.position = new Vector3(0, 3);
            Host.Step(2);
            Assert.Equal("", love.Text.text);
            Assert.False(love.Warning.activeSelf);

            // Just after ResetAfterDying, entering and staying for 30 frames starts no countdown.
            love.ResetAfterDying();
            character.transform.position = Vector3.zero;
            Host.Step(30);
            Assert.Equal("", love.Text.text);

            // Leaving for one frame and entering again now shows a countdown.
            character.transform.position = new Vector3(0, 3);
            Host.Step();
            character.transform.position = Vector3.zero;
            Host.Step(2);
            Assert.NotEqual("", love.Text.text);
        }

        [Fact]
        public void APickupOutsideTheCameraRemovesItself()
        {
            // The pickup at (3, 0) is outside the camera and is gone within the one frame Love
            // steps; the one at (1, 0) survives.
            Assert.False(Love(new Vector3(3, 0)));
            Assert.True(Love(new Vector3(1, 0)));
        }

        [Fact]
        public void ACrateFadesAwayOnAHitFromItsLayersOnly()
        {
            // A crate built by hand: a box collider to be hit, its particle system used as the
            // smoke, and a child sprite renderer.
            var crate = new GameObject("Crate", typeof(BoxCollider2D), typeof(ParticleSystem)).AddComponent<DestroyCrates>();
            crate.Smoke = crate.GetComponent<ParticleSystem>();
            // Only hits from layer 8 count.
            crate.LayerMask = 1 << 8;
            var sprite = new GameObject("Crate Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            sprite.transform.SetParent(crate.transform);
            // The character is still on its own layer, so three frames overlapping the crate leave
            // the smoke off.
            character.transform.position = Vector3.zero;
            Host.Step(3);
            Assert.False(crate.Smoke.isPlaying);

            // Moving away, switching to layer 8 and coming back gives a new contact from a
            // matching layer. Within 11 frames the smoke plays and the collider is off, and 26
            // frames later the crate is destroyed.
            character.transform.position = new Vector3(0, 3);
            character.gameObject.layer = 8;
            Host.Step();
            character.transform.position = Vector3.zero;
            Host.Step(11);
            Assert.True(crate.Smoke.isPlaying);
            Assert.False(crate.GetComponent<BoxCollider2D>().enabled);
            Host.Step(26);
            Assert.False(crate);
        }

        [Fact]
        public void RoadZonesCountTheirEnterAndExitAndGroundZonesSetTheFactor()
        {
            var road = new GameObject("Road", typeof(BoxCollider2D)).AddComponent<MovementModifier>();
            road.RoadModifier = true;
            road.GetComponent<BoxCollider2D>().isTrigger = true;
            var ground = new GameObject("Mud", typeof(BoxCollider2D)).AddComponent<MovementModifier>();
            ground.Modifier = 0.5f;
            ground.transform.position = new Vector3(0, -3);
            ground.GetComponent<BoxCollider2D>().isTrigger = true;
            // With the multiplier fixed at 1, the distances below show the zone factors alone.
            character.Multiplier = 1;

            character.transform.position = Vector3.zero;
            // Starting inside the road zone, the 0.25 drag ends at 0.275, which is 0.25 × 1.1.
            Drag(new Vector3(0.25f, 0), 1, 6);
            Assert.Equal(0.275f, character.transform.position.x, 3);

            // Inside the mud zone at (0, -3), five frames set GroundModifier to 0.5. The same drag
            // then ends at 0.125 = 0.25 × 0.5, with no road factor because the character is no
            // longer in the road zone.
            character.transform.position = new Vector3(0, -3);
            Host.Step(5);
            Assert.Equal(0.5f, character.GroundModifier);
            Drag(new Vector3(0.25f, 0), 1, 6);
            Assert.Equal(0.125f, character.transform.position.x, 3);
        }

        [Fact]
        public void SpeedChangesWorkFromTheBaseSpeedAndEndAfterNineUnits()
        {
            character.Multiplier = 1;
            // Two calls give 2, not 4, so each call works from the base speed of 1 instead of
            // stacking.
            character.SpeedUpShortly();
            character.SpeedUpShortly();
            Assert.Equal(2, character.Multiplier);
            Assert.True(character.ExclamationMark.activeSelf);
            // At multiplier 2 the drag of 2 covers 4 units, so the cutoff has moved 4/9 of the way
            // from 0.33 to 0.60. The drag of 3 adds 6 more units, 10 in all, which passes the
            // nine-unit limit and restores the multiplier and the hidden mark.
            Drag(new Vector3(2, 0), 10, 6);
            Assert.Equal(0.33f + 0.27f * 4 / 9, character.ExclamationMark.GetComponent<SpriteMask>().alphaCutoff, 2);
            Drag(new Vector3(3, 0), 12, 6);
            Assert.Equal(1, character.Multiplier);
            Assert.False(character.ExclamationMark.activeSelf);

            character.SlowDownShortly();
            // Slowing down also works from the base speed: a quarter of 1.
            Assert.Equal(0.25f, character.Multiplier);
        }

        [Fact]
        public void BlockMovementForEndsAfterItsTime()
        {
            character.BlockMovementFor(0.5f);
            Assert.True(character.BlockMovement);
            // A 0.5 block is over within 26 frames.
            Host.Step(26);
            Assert.False(character.BlockMovement);
        }

        [Fact]
        public void ResetPosition1SecondBackReturnsToTheNewestPositionAtLeastASecondOld()
        {
            // Maps each frame's time since level load to the position after that frame, so the
            // expected reset target can be looked up.
            var seen = new Dictionary<float, Vector3>();
            character.Multiplier = 0.5f;
            // Pressing and moving the pointer 2 pixels to the right each frame moves the character
            // every frame.
            Host.SetPointer(new Vector3(540, 960));
            Host.SetMouseButton(true);
            for (var i = 1; i <= 100; i++)
            {
                Host.SetPointer(new Vector3(540 + i * 2, 960));
                // The ground factor is changed late so the test can check that the reset also puts
                // it back to 1.
                if (i == 70) character.GroundModifier = 0.5f;
                Host.Step();
                seen[Time.timeSinceLevelLoad] = character.transform.position;
            }
            character.ResetPosition1SecondBack();
            // The newest recorded time at least one second before now. For example, if now is 2.0,
            // a sample at 1.0 qualifies and one at 1.02 does not.
            var back = seen.Keys.Where(x => Time.timeSinceLevelLoad - x >= 1).Max();
            Assert.Equal(seen[back], character.transform.position);
            Assert.Equal(1, character.GroundModifier);
        }

        [Fact]
        public void TheSpeedViewShowsTheMultiplierFromLevelIndex3On()
        {
            // The level StartGame opens has no speed view under the character; level index 3 adds
            // one.
            Assert.Null(character.GetComponentInChildren<SpeedViewModel>());
            State.LoadLevel(3);
            Host.Step(3);
            var moving = Object.FindObjectsOfType<MoveWithPositionDelta>()[0];
            // The view shows the multiplier with two decimals, for example "0.50".
            Assert.Equal(moving.Multiplier.ToString("0.00"), moving.GetComponentInChildren<SpeedViewModel>().Text.text);
        }
    }
}
