/*
 * Keeps inventory items hidden at zero scale until PutThings reveals them in sequence, then makes
 * every item clickable and runs an optional callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class InventoryPanel : Panel
{
    [SerializeField] private List<InventoryThing> _inventoryThings;

	void Start () 
    {
        foreach ( InventoryThing thing in _inventoryThings ) thing.rectTransform.localScale = Vector3.zero;
	}

    /// <summary>
    /// Items pop in one after another in list order, each snapping to double size and then
    /// shrinking to normal over 0.2 s, so three items take 0.6 s before the completion step runs.
    /// </summary>
    public void PutThings ( TweenCallback OnPut = null )
    {
        Sequence sequence = DOTween.Sequence();
        
        foreach ( InventoryThing thing in _inventoryThings )
        {
            RectTransform thing_transform = thing.rectTransform;

            Sequence sub_sequence = DOTween.Sequence();
            sub_sequence.OnStart ( () => thing_transform.localScale = 2 * Vector3.one );
            sub_sequence.Append ( thing_transform.DOScale ( Vector3.one, 0.2f ) ).SetEase ( Ease.Linear );

            sequence.Append ( sub_sequence );
        }

        sequence.OnComplete ( () => 
        {
            foreach ( InventoryThing inventory_thing in _inventoryThings ) inventory_thing.isClickable = true;
            
            if ( OnPut != null ) OnPut();
        });
    }

    public List<InventoryThing> GetThingsList()
    {
        return _inventoryThings;
    }
}
