/*
 * Tracks which of six costume items a person wears and accepts a new item only if the outfit still
 * fits one configured pattern. SetCostumeElement checks that some pattern containing the item also
 * contains everything already worn. It then shows the item, either by activating a linked
 * GameObject or by setting Spine attachments, and marks it worn. CheckDressing raises OnDressed
 * once every element of some pattern is worn.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DressBase : PersonBase
{
    public DressPersonState state;
    [SerializeField] private Transform _bindingPoint;
    [SerializeField] private List<CostumePattern> _costumePatterns;
    /// <summary>
    /// One entry per item type, all off at the start; SetCostumeElement throws for a type missing
    /// from this list.
    /// </summary>
    private List<CostumePerson> _currentCostume = new List<CostumePerson>()
    {
        new CostumePerson(DressItemType.Backpack,false),
        new CostumePerson(DressItemType.BrownHat,false),
        new CostumePerson(DressItemType.Flag,false),
        new CostumePerson(DressItemType.Lounger,false),
        new CostumePerson(DressItemType.Shoes,false),
        new CostumePerson(DressItemType.Tie,false)
    };

    public event Action OnDressed;

    /// <summary>
    /// Example: with patterns {BrownHat, Tie} and {Backpack, Shoes} and BrownHat worn, Tie passes,
    /// because the overlap of 1 equals the 1 worn item. Shoes fails, because its pattern shares 0
    /// items with what is worn. With nothing worn, any item listed in a pattern passes, since 0
    /// equals 0.
    /// </summary>
    public virtual bool SetCostumeElement(DressItemType type)
    {
        CostumePerson currentCostumeElement = _currentCostume.First(element => element.type == type);
        IEnumerable<DressItemType> alredy_dressed_elements = _currentCostume.Where(element =>element.enabled).Select(element =>element.type);
        IEnumerable<IEnumerable<DressItemType>> patterns = _costumePatterns.Select(pattern => pattern.costumeElements.Select(element => element.type));
        IEnumerable<IEnumerable<DressItemType>> patternsWithSameElement = patterns.Where(elements => elements.Contains(type));
        bool noSuitablePatterns = !patternsWithSameElement.Any(pattern => pattern.Intersect(alredy_dressed_elements).Count() == alredy_dressed_elements.Count());        

        if (noSuitablePatterns || currentCostumeElement.enabled) return false;

        // Uses the element data from the first pattern that lists this type, even when a later
        // pattern lists it too.
        CostumeElement costume_element = _costumePatterns
            .First(pattern => pattern.costumeElements.Any(elements => elements.type == type)).costumeElements
            .First(el => el.type == type);

        if (costume_element.personСonformity)
        {
            costume_element.personСonformity.SetActive(true);
        }
        else
        {
            PersonSpineAnimator animator = GetPersonAnimator();
            DressPerson(animator, type);
        }

        currentCostumeElement.enabled = true;
        CheckDressing();
        return true;
    }

    /// <summary>
    /// Flag and Lounger have no case here, so this method changes nothing for them.
    /// </summary>
    private void DressPerson(PersonSpineAnimator animator, DressItemType type)
    {
        switch (type)
        {
            case DressItemType.BrownHat:
                animator.SetAttachment("shlapa","shlap3");
                animator.SetAttachment("shlap4", "shlap4");
                break;
            case DressItemType.Tie:
                animator.SetAttachment("bandan", "bandan");
                break;
            case DressItemType.Shoes:
                animator.SetAttachment("gad1", "gad1");
                animator.SetAttachment("gad2", "gad2");
                break;
            case DressItemType.Backpack:
                animator.SetAttachment("rukzak", "rukzak");
                break;
        }
    }

    /// <summary>
    /// Runs after each accepted item, so OnDressed can fire again when further items are added
    /// after a pattern is complete.
    /// </summary>
    private void CheckDressing()
    {
        List<DressItemType> have_clothes = _currentCostume.Where(elem => elem.enabled).Select(elem => elem.type).ToList();

        if (_costumePatterns.Any(pattern => pattern.costumeElements.Select(element => element.type).Intersect(have_clothes).Count() == pattern.costumeElements.Count))
        {
            state = DressPersonState.Dressed;
            if (OnDressed != null) OnDressed();
        }
    }

    public Transform GetBindingPoint()
    {
        return _bindingPoint;
    }
}
