/*
 * Unit checks of MoveController2D on a bare body without the game scene. Body resets the engine
 * with a new save folder and builds a kinematic body with a box collider at a given point. Floor
 * lays a 20 by 1 box on a named layer with its top edge at a given height. Fall steps move with a
 * time step of 0.02 s and feeds the body's own vertical velocity back in, so gravity builds up
 * over the steps.
 */
using Game.Map;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The rules MoveController2D gives every role.</summary>
public class MoveControllerTests
{
    static MoveController2D Body(Vector3 at)
    {
        Engine.Reset(Play.NewSaveFolder());
        var body = new GameObject("role");
        body.transform.position = at;
        body.AddComponent<BoxCollider2D>();
        body.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return body.AddComponent<MoveController2D>();
    }

    static void Floor(string layer, float top)
    {
        var floor = new GameObject(layer) { layer = LayerMask.NameToLayer(layer) };
        // The box is 1 high, so centring it at top - 0.5 puts its upper edge at top.
        floor.transform.position = new Vector3(0, top - 0.5f);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
    }

    static void Fall(MoveController2D body, int steps, float vx = 0)
    {
        // Passing velocity.y back in keeps the fall speed from one step to the next; only x is
        // fixed by vx.
        for (int i = 0; i < steps; i++) body.move(new Vector3(vx, body.velocity.y), 0.02f);
    }

    [Fact]
    public void AFallingBodyLandsOnACollider()
    {
        var body = Body(new Vector3(0, 3));
        Floor("Default", 0);
        Fall(body, 5);
        Assert.False(body.isGrounded);
        Assert.True(body.velocity.y < 0);

        Fall(body, 100);
        Assert.True(body.isGrounded);
        // The default BoxCollider2D is 1 by 1, so a body resting on a floor whose top is at 0 has
        // its centre at 0.5.
        Assert.Equal(0.5f, body.transform.position.y, 3);
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void AOneWayPlatformHoldsOnlyWhileIsOneWayIsOn()
    {
        var body = Body(new Vector3(0, 3));
        Floor("one_way", 0);
        Fall(body, 100);
        Assert.True(body.isGrounded);
        Assert.Equal(0.5f, body.transform.position.y, 3);

        // With isOne_way off, the same platform no longer holds the body, and it falls below 0.
        body.isOne_way = false;
        Fall(body, 20);
        Assert.False(body.isGrounded);
        Assert.True(body.transform.position.y < 0);
    }

    [Fact]
    public void WithoutGravityTheBodyStaysLevel()
    {
        var body = Body(new Vector3(0, 3));
        // The false argument leaves gravity out: 10 steps of 0.02 s at an x speed of 20 move the
        // body 4 along x, and y stays at 3.
        for (int i = 0; i < 10; i++) body.move(new Vector3(20, 0), 0.02f, false);
        Assert.Equal(3, body.transform.position.y, 3);
        Assert.Equal(4, body.transform.position.x, 3);
    }

    [Fact]
    public void KnockbackPushesAlongXForItsTime()
    {
        var body = Body(new Vector3(0, 0.5f));
        Floor("Default", 0);
        // The knockback lasts 0.1 s, exactly the 5 steps of 0.02 s that follow, and during them
        // the given vx of 3 has no effect. The next 5 steps then add 3 × 0.1 = 0.3.
        body.jitui(Vector3.left, 0.1f);
        Fall(body, 5, vx: 3);
        Assert.Equal(-body.jituiSpeed * 0.1f, body.transform.position.x, 3);
        Fall(body, 5, vx: 3);
        Assert.Equal(-body.jituiSpeed * 0.1f + 0.3f, body.transform.position.x, 3);
        Assert.True(body.isGrounded);
    }
}
