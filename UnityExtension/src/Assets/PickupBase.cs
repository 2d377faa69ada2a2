/*
 * Base for trigger pickups that fire once a character has stayed inside for 2.5 seconds. Only
 * objects carrying OnCollisionWithPair are counted. Entries are timestamped on enter and removed
 * on exit. FixedUpdate shows a warning and a countdown from the earliest entry, then hands that
 * character to the subclass's StartEffect. A pickup whose sprite is not fully on screen at Start
 * is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets
{
    public abstract class PickupBase : MonoBehaviour
    {
        /// <summary>
        /// Maps the level time at entry to the character that entered, so the smallest key is the
        /// longest stay.
        /// </summary>
        private Dictionary<float, GameObject> characterToTimeRelation = new Dictionary<float, GameObject>();
        public GameObject Warning;
        public Text Text;
        public ParticleSystem Smoke;

        protected bool destroyed;

        private bool blockCooldown;
        private const float startCountDown = 2.5f;



        public void Start()
        {
            // Sprite bounds are converted to screen pixels; any corner outside the camera's pixel
            // rect removes the pickup.
            var lower = Camera.main.WorldToScreenPoint(GetComponent<SpriteRenderer>().bounds.min);
            var upper = Camera.main.WorldToScreenPoint(GetComponent<SpriteRenderer>().bounds.max);

            if (
                Camera.main.pixelRect.min.x > lower.x || Camera.main.pixelRect.min.y > lower.y
                ||
                Camera.main.pixelRect.max.y < upper.y || Camera.main.pixelRect.max.x < upper.x
                )
                Destroy(gameObject);
        }

        public void ClearTimes()
        {

            characterToTimeRelation.Clear();
        }


        /// <summary>
        /// Forgets every tracked character and ignores new entries for 0.4 seconds, until Unblock
        /// runs by name.
        /// </summary>
        public void ResetAfterDying()
        {
            ClearTimes();
            Invoke("Unblock", 0.4f);
            blockCooldown = true;
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            if (destroyed)
                return;

            var character = collision.gameObject;

            if (character == null)
                return;


            // Finds the entry by its character value. With no match, the default pair gives key 0,
            // and the ContainsKey check decides whether anything is removed.
            var relationKeyToRemove = characterToTimeRelation.FirstOrDefault(x => x.Value == character).Key;

            if (characterToTimeRelation.ContainsKey(relationKeyToRemove))
                characterToTimeRelation.Remove(relationKeyToRemove);
        }

        protected void Unblock()
        {
            blockCooldown = false;
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (destroyed || blockCooldown)
                return;

            // The stored object is the one holding OnCollisionWithPair, which may be a child of
            // the collider's object.
            var character = collision.gameObject.GetComponentInChildren<OnCollisionWithPair>();

            if (character == null)
                return;

            characterToTimeRelation.Add(Time.timeSinceLevelLoad, character.gameObject);
        }



        public void FixedUpdate()
        {
            if (characterToTimeRelation.Any() && !destroyed)
            {
                if (!Warning.activeInHierarchy)
                {
                    Warning.SetActive(true);
                }


                // Unity's null check is also true for destroyed objects. ToList copies the matches
                // first, so the dictionary is not changed while it is being enumerated.
                foreach (var item in characterToTimeRelation.Where(x => x.Value == null || x.Value.gameObject == null).ToList())
                    characterToTimeRelation.Remove(item.Key);


                if (!characterToTimeRelation.Any())
                {
                    return;
                }
                // The earliest entry time still present drives the countdown.
                var lastTriggeredObjectTime = characterToTimeRelation.Keys.OrderBy(x => x).First();


                // Example: entry at 10.0 and now 11.2 gives 2.5 - 1.2 = 1.3, shown as "1.30".
                var difrence = startCountDown - (Time.timeSinceLevelLoad - lastTriggeredObjectTime);

                Text.text = Math.Round(difrence, 2).ToString("0.00");

                if (difrence <= 0)
                {
                    StartEffect(characterToTimeRelation[lastTriggeredObjectTime]);
                    // Clearing the entries after the effect stops it from firing again on the next
                    // step.
                    ClearTimes();
                }
            }
            else
            {
                // Reached when nothing is tracked or the pickup is destroyed. The warning and text
                // are then hidden.
                if (Warning != null)
                    if (Warning.activeInHierarchy)
                        Warning.SetActive(false);

                if (Text != null)
                    Text.text = String.Empty;

            }
        }

        protected abstract void StartEffect(GameObject gameObject);
    }
}
