using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>L1: triggers run their actions through the actions' conditions, frame by frame.</summary>
    public class TriggerTests : GameTest
    {
        [Fact]
        public void ConditionTriggerRunsItsActionOnTheRisingEdgeAndStopsItOnTheFallingEdge()
        {
            var watched = new GameObject("Watched");
            watched.SetActive(false);
            var target = new GameObject("Target");
            var scene = new GameObject("Logic");
            var isActive = scene.AddComponent<CheckActive>();
            isActive.ObjectToCheck = watched;
            var scale = scene.AddComponent<ChangeScale>();
            scale.TransformToChange = target.transform;
            scale.TargetScale = new Vector3(2, 2, 2);
            scale.DeltaRatio = 0.5f;
            scale.RepititionDeltaTime = 0.02f;
            var trigger = scene.AddComponent<ConditionTrigger>();
            trigger.Conditions = new List<ConditionBase> { isActive };
            trigger.ActionsToExecute = new List<ActionBase> { scale };
            trigger.ExecuteStop = true;

            Host.Step(5);
            Assert.Equal(Vector3.one, target.transform.localScale);

            watched.SetActive(true);
            Host.Step(5);
            Assert.Equal(new Vector3(2, 2, 2), target.transform.localScale);

            scale.TargetScale = Vector3.one;
            watched.SetActive(false);
            Host.Step(5);
            Assert.Equal(new Vector3(2, 2, 2), target.transform.localScale);
        }
    }
}
