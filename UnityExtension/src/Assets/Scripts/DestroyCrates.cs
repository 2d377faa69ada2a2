/*
 * Plays smoke the first time this object collides with something on a layer in LayerMask, then
 * fades every child sprite every 0.02 seconds. When a sprite's alpha reaches zero, the fade stops,
 * the box collider is disabled and the object is destroyed half a second later.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class DestroyCrates : MonoBehaviour
    {
        public ParticleSystem Smoke;
        private bool destroyed;

        public LayerMask LayerMask;

        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (!this.LayerMask.Contains(collision.gameObject.layer))
            {
                return;
            }

            // Later hits are ignored, so the smoke and fade start only once.
            if (this.destroyed)
            {
                return;
            }

            this.destroyed = true;
            this.Smoke.Play();

            InvokeRepeating("FadeOut", 0, 0.02f);
        }

        private void FadeOut()
        {
            foreach (var renderer in this.GetComponentsInChildren<SpriteRenderer>())
            {
                // Each tick lowers alpha by 0.1, so an opaque sprite needs roughly ten ticks to
                // reach zero.
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a - 0.1f);
                
                if (renderer.color.a <= 0)
                {
                    // The flag keeps other sprites that reach zero from scheduling Kill again.
                    if (!this.killInvoked)
                    {
                        this.killInvoked = true;
                        CancelInvoke();
                        this.GetComponent<BoxCollider2D>().enabled = false;
                        Invoke("Kill", 0.5f);

                    }
                }
            }
        }

        private bool killInvoked;

        private void Kill()
        {
            this.gameObject.DestroyEverywhere();
        }
    }
}
