/*
 * Ends a character when it meets its Pair, or when another script calls PairCollision. It spawns
 * heart particles, disables its collider, stops movement and death, plays its tween and a random
 * success sound, then destroys its own object one second later.
 */
using Assets.PlayerInformations;
using DG.Tweening;
using System.Linq;
using UnityEngine;

namespace Assets
{
    public class OnCollisionWithPair : MonoBehaviour
    {
        public GameObject Pair;

        public AudioSource SuccessSound;
        public AudioClip[] SuccessClips;

        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject == Pair)
                PairCollision();
        }

        public void PairCollision()
        {
            var particles = Instantiate(Resources.Load("Heart Particle System")) as GameObject;
            particles.transform.position = transform.position;
            // Disabling the collider stops further collisions from repeating this sequence.
            GetComponent<PolygonCollider2D>().enabled = false;

            var move = GetComponent<MoveWithPositionDelta>();

            if (move != null)
                move.BlockMovement = true;

            GetComponent<CharacterSetup>().CanDie = false;

            GetComponent<DOTweenAnimation>().DOPlay();

            // The method is looked up by name, so the string must stay equal to KillMe.
            Invoke("KillMe", 1f);

            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Count-1.
            SuccessSound.PlayOneShot(SuccessClips[Random.Range(0, SuccessClips.Count())]);
        }

        public void KillMe()
        {

            Destroy(gameObject);

        }
    }
}
