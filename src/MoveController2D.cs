/*
 * Moves a role by hand rather than through the physics solver. Each move call adds gravity and any
 * knockback to a velocity. It then probes with Physics2D.OverlapAreaAll, first sideways and then
 * vertically along the shifted box, and clamps each step so the collider stops at the nearest
 * face. It moves the transform directly and keeps the result in velocity. jitui starts a timer
 * that move counts down. Awake must run before move, because move reads the cached collider.
 * Collision and trigger callbacks are passed on through the Action fields.
 */
using System;
using UnityEngine;

namespace Game.Map
{
    /// <summary>
    /// Moves a role by its velocity against the level's solid colliders, with gravity, one-way
    /// platforms and knockback, and passes on the contacts its body meets.
    /// </summary>
    public class MoveController2D : MonoBehaviour
    {
        /// <summary>
        /// BaseGravityScale holds gravityScale as it was at Awake.
        /// </summary>
        public float gravityScale = 4;
        public float BaseGravityScale;
        public bool isOne_way = true;
        public bool isGrounded;
        public Vector3 velocity;
        /// <summary>
        /// Knockback speed in units per second; jitui supplies only its sign.
        /// </summary>
        public float jituiSpeed = 15;

        public Action<Collision2D> onControllerCollidedEvent;
        public Action<Collision2D> onCollisionStayEvent;
        public Action<Collider2D> onTriggerEnterEvent;
        public Action<Collider2D> onTriggerExitEvent;
        /// <summary>
        /// Called when the hurt animation ends (its clip event isBeAtkEnd).
        /// </summary>
        public Action isBeAtkAct;

        private Collider2D box;
        /// <summary>
        /// While jituiTime is above zero, move replaces the x velocity with jituiX and subtracts dt
        /// from the timer.
        /// </summary>
        private float jituiX;
        private float jituiTime;
        /// <summary>
        /// Margin that lets touching faces count as contacts, so a role resting on a floor with dy
        /// 0 still finds it and stays grounded.
        /// </summary>
        const float skin = 0.01f;

        void Awake()
        {
            BaseGravityScale = gravityScale;
            box = GetComponent<Collider2D>();
        }

        /// <summary>
        /// velocity is in units per second; the result is kept in velocity, its y zeroed on landing
        /// or on a ceiling.
        /// </summary>
        public void move(Vector3 velocity, float dt, bool useGravity = true)
        {
            if (useGravity)
            {
                // With gravity -9.81, a scale of 4 and dt 0.02, velocity.y falls by about 0.785
                // each call.
                velocity.y += Physics2D.gravity.y * gravityScale * dt;
            }
            if (jituiTime > 0)
            {
                jituiTime -= dt;
                velocity.x = jituiX;
            }
            int solid = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Interaction")) | (1 << LayerMask.NameToLayer("PlayerCollide"));
            int oneWay = 1 << LayerMask.NameToLayer("one_way");
            Bounds me = box.bounds;
            float dx = velocity.x * dt;
            float dy = velocity.y * dt;
            // The box is stretched by dx toward the direction of travel and shrunk by skin
            // vertically, so a floor or ceiling it merely touches is not taken for a wall.
            foreach (var c in Physics2D.OverlapAreaAll(me.min + new Vector2(Math.Min(dx, 0) - skin, skin), me.max + new Vector2(Math.Max(dx, 0) + skin, -skin), solid))
            {
                if (c.isTrigger || c.transform.IsChildOf(transform)) continue;
                Bounds b = c.bounds;
                // Only faces at or ahead of the leading edge clamp the step: max.x 2, a wall at
                // min.x 2.3 and dx 0.5 give dx 0.3.
                if (dx > 0 && b.min.x >= me.max.x - skin) dx = Math.Min(dx, b.min.x - me.max.x);
                if (dx < 0 && b.max.x <= me.min.x + skin) dx = Math.Max(dx, b.max.x - me.min.x);
            }
            // The vertical probe uses the box after the sideways step.
            me = new Bounds(me.min + new Vector2(dx, 0), me.max + new Vector2(dx, 0));
            isGrounded = false;
            bool ceiling = false;
            // One-way layers block only when isOne_way is set and the role is falling or still, so
            // a role rising from below passes through them.
            int below = solid | (isOne_way ? oneWay : 0);
            foreach (var c in Physics2D.OverlapAreaAll(me.min + new Vector2(skin, Math.Min(dy, 0) - skin), me.max + new Vector2(-skin, Math.Max(dy, 0) + skin), dy <= 0 ? below : solid))
            {
                if (c.isTrigger || c.transform.IsChildOf(transform)) continue;
                Bounds b = c.bounds;
                // Me.min.y 1.0, a floor top at 0.9 and dy -0.3 give dy -0.1, and isGrounded is
                // set; isGrounded is cleared on every call.
                if (dy <= 0 && b.max.y <= me.min.y + skin)
                {
                    dy = Math.Max(dy, b.max.y - me.min.y);
                    isGrounded = true;
                }
                // A ceiling counts only when the rise would pass its face; the step is cut to end
                // at that face.
                if (dy > 0 && b.min.y >= me.max.y - skin && dy > b.min.y - me.max.y)
                {
                    dy = b.min.y - me.max.y;
                    ceiling = true;
                }
            }
            transform.position += new Vector3(dx, dy, 0);
            if (isGrounded || ceiling)
            {
                // Zeroing y on contact stops gravity from building up speed while the role stands
                // or presses on a ceiling.
                velocity.y = 0;
            }
            // The parameter hides the field, so the adjusted copy is stored here as the result.
            this.velocity = velocity;
        }

        /// <summary>
        /// Knockback: for time seconds the role is pushed along dir's x, whatever it is moved by.
        /// </summary>
        public void jitui(Vector3 dir, float time)
        {
            // Only the sign of dir.x is used, so a dir.x of 0 holds the role still horizontally
            // for the whole time.
            jituiX = Math.Sign(dir.x) * jituiSpeed;
            jituiTime = time;
        }

        /// <summary>
        /// Knockback away from a point.
        /// </summary>
        public void jitui2(Vector3 pos, float time)
        {
            // A point left of the role pushes it right.
            jitui(transform.position - pos, time);
        }

        /// <summary>
        /// Target of the hurt clip's animation event; it does nothing when isBeAtkAct has no
        /// handler.
        /// </summary>
        public void isBeAtkEnd()
        {
            if (isBeAtkAct != null)
            {
                isBeAtkAct();
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (onControllerCollidedEvent != null)
            {
                onControllerCollidedEvent(collision);
            }
        }

        void OnCollisionStay2D(Collision2D collision)
        {
            if (onCollisionStayEvent != null)
            {
                onCollisionStayEvent(collision);
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (onTriggerEnterEvent != null)
            {
                onTriggerEnterEvent(collision);
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            if (onTriggerExitEvent != null)
            {
                onTriggerExitEvent(collision);
            }
        }
    }
}
