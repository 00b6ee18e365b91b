/*
 * Links an entity to its scene GameObject and drives its visuals: LeanTween moves, sprite sorting
 * orders, party effects and the freeze overlay. Each view gets a block of four sorting orders, so
 * the base sprite and its ice, water and snow overlays stack in that order. The party notes and
 * the "PartyAnim" animator object come from the PoolProvider, and the building sprite is
 * reparented under the animator object. Every method except SetSpriteRendererSortLayer assumes
 * view is set and has the expected children.
 */
using System;
using UnityEngine;
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Linq;
using BrataRen.Framework.Pooling;
using BrataRen.Framework.Services;

namespace BrataRen.CityMerge.Components
{
[Game]
public class ViewComponent : IComponent
{
    public GameObject view;
    public int entityId;

    //! Position Entitas
    public void LerpViewToPosition(Vector3 end, float duration = 0.1f, LeanTweenType easeType = LeanTweenType.linear, Action onComplete = null)
    {
        // On completion the position is written exactly to end before onComplete runs, so the
        // final placement does not depend on the tween's last frame.
        LeanTween
            .move(view, end, duration)
            .setEase(easeType)
            .setOnComplete(() => {
                SetViewToPosition(end);
                    if(onComplete != null)
                    {
                        onComplete();
                    }
            })
            ;
    }
    
    public void SetViewToPosition(Vector3 position)
    {
        view.transform.position = position;
    }

    public void SetViewLayerOrder(int sortOrder)
    {
        // Sorting Order * 4 to allow four particles on top of each other (ice, water, snow, fun)
        SetSpriteRendererSortLayer(sortOrder * 4);
    }

    public void SetSpriteRendererSortLayer(int sortOrder)
    {
        if(view != null) 
        {
            // The first SpriteRenderer in the view's hierarchy is the base at order n; ice gets
            // n+1, the base sprite's first child (water) n+2 and snow n+3. Example:
            // SetViewLayerOrder(5) gives 20, 21, 22, 23.
            var spriteRenderer = view.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = sortOrder;
                var ice = view.transform.Find("ice");
                if (ice != null)
                {
                    ice.GetComponent<SpriteRenderer>().sortingOrder = sortOrder + 1;
                }
                if(spriteRenderer.transform.childCount != 0)
                {
                    var water = spriteRenderer.transform.GetChild(0).transform;
                    water.GetComponent<SpriteRenderer>().sortingOrder = sortOrder + 2;
                }
                var snow = view.transform.Find("snow");
                if (snow != null)
                {
                    snow.GetComponent<SpriteRenderer>().sortingOrder = sortOrder + 3;
                }
            }
        }
    }
    
    //! Party Entitas
    public void SetPartyHouse(bool value)
    {
        // Notes are shown on true and hidden on false. The animation is only added on true and is
        // never removed here.
        SetPlayNode(value);
        if (value)
        {
            SetPartyAnimation(true);
        }
    }

    public void SetPartyAnimation(bool value)
    {
        
        // innerChild is the base sprite's object; its parent is searched for an Animator whose
        // object name contains "partyanim" in any case, and a "PartyAnim" object is requested from
        // the pool only if none is found.
        GameObject innerChild = view.GetComponentInChildren<SpriteRenderer>().gameObject;
        var animatorComponents = innerChild.transform.parent.gameObject.GetComponents<Animator>();
        GameObject animatorInstantiate = animatorComponents.Where(component => component != null && component.gameObject.name.ToLower().Contains("partyanim")).Select(component => component.gameObject).FirstOrDefault()
        ?? ServiceLocator.Instance.GetService<PoolProvider>().RequestGameObject("PartyAnim");

        // The animator object goes under the view and the sprite goes under it, both snapped to
        // the view position, so the sprite moves with the animated object.
        if (value)
        {
            animatorInstantiate.transform.SetParent(view.gameObject.transform);
            animatorInstantiate.transform.position = view.transform.position;
            innerChild.transform.SetParent(animatorInstantiate.transform);
            innerChild.transform.position = view.transform.position;
            animatorInstantiate.SetActive(true);
        }
        else 
        {
            // The sprite returns under the view, and its animator parent is destroyed, only when
            // that parent's name matches the found or pooled object; that object is then destroyed
            // either way.
            if (view.GetComponentInChildren<Animator>() != null)
            {
                Animator partyAnimation = innerChild.transform.parent.gameObject.GetComponent<Animator>();
                if (partyAnimation != null && partyAnimation.gameObject.name == animatorInstantiate.gameObject.name)
                {
                    GameObject instantiatedRoot = innerChild.transform.parent.gameObject;
                    innerChild.transform.SetParent(view.transform);
                    innerChild.transform.position = view.transform.position;
                    instantiatedRoot.DestroyGameObject();
                }
                animatorInstantiate.gameObject.DestroyGameObject();
            }
        }
    }

    public void SetPlayNode(bool value)
    {
        // Reuses the first ParticleSystem under the view as the notes effect and requests
        // "partyNotes" from the pool only when none exists; the effect is then centred on the view
        // and shown or hidden by value.
        var childEffect = view.GetComponentInChildren<ParticleSystem>() == null 
            ? ServiceLocator.Instance.GetService<PoolProvider>().RequestGameObject("partyNotes") 
            : view.GetComponentInChildren<ParticleSystem>().gameObject;

        childEffect.transform.SetParent(view.transform);
        childEffect.transform.position = childEffect.transform.parent.position;
        childEffect.SetActive(value);
        var particles = childEffect.GetComponent<ParticleSystem>();
        particles.startColor = new Color32(0, 0, 0, 255);
    }
    
    public void RemovePartyHouse()
    {
        // Does nothing unless an Animator exists under the view; otherwise it removes the party
        // animation and hides the first particle system found.
        if (view.GetComponentInChildren<Animator>() != null)
        {
            SetPartyAnimation(false);
            var currentAnimation = view.GetComponentInChildren<ParticleSystem>();
            if (currentAnimation != null)
            {
                currentAnimation.gameObject.SetActive(false);
            }
        }
    }

    public void UpdateFreezeAnimation(float process)
    {
        // Snow shows once process is above 0; sizes multiply pixel dimensions by 0.01, which
        // converts pixels to units at 100 per unit.
        var snowGameObject = view.transform.Find("snow");
        snowGameObject.gameObject.SetActive(process > 0);
        var freezingBuilding = view.transform.Find("Sprite").GetChild(0).transform;
        var freezingBuildingSprite = freezingBuilding.GetComponent<SpriteRenderer>();
        // The building sprite loses height as process grows: a 200-pixel sprite at process 0.25
        // gets (200 − 50) × 0.01 = 1.5 units, while its width stays full.
        freezingBuildingSprite.size = new Vector2(freezingBuildingSprite.sprite.rect.size.x * 0.01f, (freezingBuildingSprite.sprite.rect.size.y - freezingBuildingSprite.sprite.rect.size.y * process) * 0.01f);

        var iceGameObject = view.transform.Find("ice");
        var iceSpriteRenderer = iceGameObject.GetComponent<SpriteRenderer>();
        // Ice grows from 155 pixels at process 0 to full sprite height at 1, capped at full height
        // beyond that; a 355-pixel sprite at 0.5 gives 255 pixels.
        var iceSpriteHeight = 155 + (iceSpriteRenderer.sprite.rect.size.y - 155) * process;
        if (iceSpriteHeight > iceSpriteRenderer.sprite.rect.size.y) 
        {
            iceSpriteHeight = iceSpriteRenderer.sprite.rect.size.y;
        }
        iceSpriteRenderer.size = new Vector2(iceSpriteRenderer.sprite.rect.size.x * 0.01f, iceSpriteHeight * 0.01f);
    }
}
}
