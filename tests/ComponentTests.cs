/*
 * Exercises the frozen-house timing and the ViewComponent helpers that move, layer, freeze and
 * decorate a building's view. Child builds a named child holding a SpriteRenderer with a
 * 100-pixel-wide sprite. The names matter, because the view helpers are expected to find their
 * parts as Sprite, building, water, ice and snow. Frozen sets the cooldown, begin and end times as
 * DateTime ticks a given number of minutes from now, so a negative argument lies in the past.
 */
using System;
using BrataRen.CityMerge;
using BrataRen.CityMerge.Components;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    private static SpriteRenderer Child(GameObject parent, string name, float height = 100)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        var renderer = child.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { rect = new Rect(0, 0, 100, height) };
        return renderer;
    }

    private static FrozenHouseComponent Frozen(double coolDownMinutes, double beginMinutes, double endMinutes)
    {
        var now = DateTime.Now;
        return new FrozenHouseComponent
        {
            CoolDownTime = now.AddMinutes(coolDownMinutes).Ticks,
            BeginTime = now.AddMinutes(beginMinutes).Ticks,
            EndTime = now.AddMinutes(endMinutes).Ticks
        };
    }

    [Fact]
    public void FrozenHouseGoesFromCoolDownThroughFreezingToFrozen()
    {
        // With every time left at zero, the component is expected to be in no state with zero
        // progress.
        Assert.Equal(FrozenHouseState.None, new FrozenHouseComponent().State);
        Assert.Equal(0, new FrozenHouseComponent().Process);
        // The cooldown ended a minute ago but freezing only begins in five minutes, so the house
        // is in CoolDown.
        Assert.Equal(FrozenHouseState.CoolDown, Frozen(-1, 5, 10).State);
        var freezing = Frozen(-10, -5, 5);
        Assert.Equal(FrozenHouseState.Freezing, freezing.State);
        // Begin was five minutes ago and end is five minutes ahead, so progress sits at the
        // midpoint (5 of 10 minutes). The range allows for the clock moving between building the
        // component and reading it.
        Assert.InRange(freezing.Process, 0.49f, 0.51f);
        // Once past the end time the house is Frozen, with progress capped at 1.
        Assert.Equal(FrozenHouseState.Frozen, Frozen(-20, -10, -5).State);
        Assert.Equal(1, Frozen(-20, -10, -5).Process);
    }

    [Fact]
    public void MoveTweensThenSnapsToTheEnd()
    {
        var view = new ViewComponent { view = new GameObject("view") };
        var completed = false;
        view.LerpViewToPosition(new Vector3(1, 2, 0), 0.5f, onComplete: () => completed = true);
        // A 0.1 frame is not enough to finish a 0.5 move. The next frame carries the total to 0.6,
        // past the duration.
        Engine.Frame(0.1f);
        Assert.False(completed);
        Engine.Frame(0.5f);
        Assert.True(completed);
        // Exact equality shows the view is set to the target at the end rather than left at an
        // interpolated point.
        Assert.Equal(new Vector3(1, 2, 0), view.view.transform.position);
    }

    [Fact]
    public void LayerOrderGivesEachStepFourSlots()
    {
        var view = new ViewComponent { view = new GameObject("view") };
        var building = Child(view.view, "Sprite");
        var water = Child(building.gameObject, "water");
        var ice = Child(view.view, "ice");
        var snow = Child(view.view, "snow");
        // Step 3 times four slots gives a base of 12: building, ice, water and snow take 12 to 15
        // in that order. Water is found even though it hangs under the building sprite.
        view.SetViewLayerOrder(3);
        Assert.Equal(new[] { 12, 13, 14, 15 }, new[] { building.sortingOrder, ice.sortingOrder, water.sortingOrder, snow.sortingOrder });
    }

    [Fact]
    public void FreezeAnimationShrinksTheBuildingAndGrowsTheIce()
    {
        var view = new ViewComponent { view = new GameObject("view") };
        var building = Child(Child(view.view, "Sprite").gameObject, "building", 200);
        var ice = Child(view.view, "ice", 355);
        var snow = Child(view.view, "snow");
        // At progress 0.25 the 200-pixel building is expected to shrink from 2 to 1.5 high. The
        // ice rises from 1.55 by 2 per unit of progress, giving 2.05.
        view.UpdateFreezeAnimation(0.25f);
        Assert.True(snow.gameObject.activeSelf);
        Assert.Equal(new Vector2(1, 1.5f), building.size);
        Assert.Equal(2.05f, ice.size.y, 3);
        // At progress 0 the snow is hidden and the ice is back at its starting height of 1.55.
        view.UpdateFreezeAnimation(0);
        Assert.False(snow.gameObject.activeSelf);
        Assert.Equal(1.55f, ice.size.y, 3);
        // Progress 2 gives the same height as progress 1 would (1.55 + 2 = 3.55), so the input is
        // expected to be capped at 1.
        view.UpdateFreezeAnimation(2);
        Assert.Equal(3.55f, ice.size.y, 3);
    }

    [Fact]
    public void PartyHouseWrapsTheSpriteInAPooledAnimationAndUnwrapsIt()
    {
        // Start runs first so the services the party animation relies on are loaded.
        TestGame.Start();
        var view = new ViewComponent { view = new GameObject("house") };
        var sprite = Child(view.view, "Sprite").transform;
        view.SetPartyHouse(true);
        // The wrapper is taken from the sprite's new parent and kept, so the same object can be
        // checked after removal.
        var party = sprite.parent;
        var notes = view.view.GetComponentInChildren<ParticleSystem>();
        Assert.Equal("PartyAnim", party.name);
        Assert.Same(view.view.transform, party.parent);
        Assert.Equal(new Color(0, 0, 0, 1), notes.startColor);

        // Removal is expected to put the sprite back under the view, deactivate and detach the
        // wrapper, and hide the notes particle system.
        view.RemovePartyHouse();
        Assert.Same(view.view.transform, sprite.parent);
        Assert.False(party.gameObject.activeSelf);
        Assert.Null(party.parent);
        Assert.False(notes.gameObject.activeSelf);
    }
}
