/*
 * Snaps a horizontal scroll panel to its items. Each frame, Update finds the item whose world x is
 * nearest snapPosition, eases the panel's anchored x toward -singleItemDistance times that index
 * and raises ItemFocused when the nearest index changes. It can also scale the items. Snapping
 * pauses while a mouse button or touch is down or shouldSnap is false; OnValueChange sets
 * shouldSnap from scroll speed, and MoveToItem overrides the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapScrollViewBehaviour : MonoBehaviour
{
    public delegate void ItemFocusHandler(GameObject item);
    public event ItemFocusHandler ItemFocused;

    [SerializeField]
    private RectTransform scrollPanel;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private float snapSpeed = 6f;
    [SerializeField]
    private RectTransform snapPosition;
    [SerializeField]
    private RectTransform[] items;
    [SerializeField]
    private bool canScaleItems = false;
    [SerializeField]
    private float itemScale = 0.8f;
    [SerializeField]
    private float selectedItemScale = 1f;
    [SerializeField]
    private float scaleSpeed = 0.6f;

    private Vector3 scaleLerpStep = new Vector3(0.0005f, 0.0005f, 0.0005f);
    private float singleItemDistance;
    /// <summary>
    /// Stays -1 until the first Update, so CurrentItem returns null before then.
    /// </summary>
    private int focusedItemIndex = -1;
    private bool moveToItem = false;
    private int moveToItemIndex;

    private bool shouldSnap = false;

    public GameObject CurrentItem
    {
        get
        {
            if (focusedItemIndex > -1)
            {
                return items[focusedItemIndex].gameObject;
            }
            return null;
        }
    }

    void Start ()
    {
        // With no items assigned, the panel's direct children are used in order.
        if (items.Length == 0)
        {
            items = new RectTransform[scrollPanel.transform.childCount];
            for(int i = 0; i < items.Length; i++)
            {
                items[i] = scrollPanel.transform.GetChild(i).GetComponent<RectTransform>();
            }
        }

        if(items.Length < 2)
            Debug.LogWarning("This Behaviour only works for minimum 2 items.");
        
        // Spacing is measured between the first two items only, so at least two are needed and all
        // items are treated as evenly spaced.
        float pos1 = items[1].anchoredPosition.x;
        float pos2 = items[0].anchoredPosition.x;
        singleItemDistance = Mathf.Abs(pos1 - pos2);
    }

    void OnEnable ()
    {
        // Raises focus again for the current item so listeners resync after the object is
        // re-enabled.
        if(focusedItemIndex != -1)
        {
            OnItemFocused(items[focusedItemIndex].gameObject);
        }
    }

    void Update ()
    {
        float minDistance = 9999999f;
        int nearestItemIndex = -1;
        for (int i = 0; i < items.Length; i++)
        {
            float itemDistance = CalculateItemDistance(items[i]);
            if (itemDistance < minDistance)
            {
                minDistance = itemDistance;
                nearestItemIndex = i;
            }
        }

        if (moveToItem)
        {
            // While moving to an item, the target is forced and snapping kept on, which also fires
            // ItemFocused for the target at once; the move ends when that item is actually
            // nearest.
            if(nearestItemIndex == moveToItemIndex)
            {
                moveToItem = false;
            }
            else
            {
                shouldSnap = true;
                nearestItemIndex = moveToItemIndex;
            }
        }

        // The target x for index i is -distance*i: spacing 400 and index 2 give -800.
        MoveToSnapPosition(-singleItemDistance * nearestItemIndex);        

        if (focusedItemIndex != nearestItemIndex)
        {            
            focusedItemIndex = nearestItemIndex;
            OnItemFocused(items[focusedItemIndex].gameObject);
        }

        if (canScaleItems)
        {                    
            ScaleItems(nearestItemIndex);
        }
    }

    public void OnValueChange()
    {
        // Above 200 units per second horizontally the scroll coasts; below that, snapping resumes.
        if(Mathf.Abs(scrollRect.velocity.x) > 200f)
        {
            shouldSnap = false;
        }
        else
        {
            shouldSnap = true;
        }
    }

    public void MoveToItem(int itemIndex)
    {
        if (itemIndex >= items.Length || itemIndex < 0)
            return;

        moveToItemIndex = itemIndex;
        moveToItem = true;
    }

    private float CalculateItemDistance(Transform item)
    {        
        return Mathf.Abs(snapPosition.transform.position.x - item.position.x);
    }

    private void OnItemFocused(GameObject item)
    {
        if (ItemFocused != null)
        {
            ItemFocused(item);
        }
    }

    private void MoveToSnapPosition(float xPosition)
    {                
        if (Input.GetMouseButton(0) || Input.touchCount > 0 || !shouldSnap)
        {
            return;
        }

        // Each frame covers a dt*snapSpeed fraction of the gap: at 60 fps and speed 6, about 10%.
        xPosition = Mathf.Lerp(scrollPanel.anchoredPosition.x, xPosition, Time.deltaTime * snapSpeed);

        Vector2 pos = scrollPanel.anchoredPosition;
        pos.x = xPosition;
        scrollPanel.anchoredPosition = pos;        
    }

    private void ScaleItems(int itemIndex)
    {                
        for (int i = 0; i < items.Length; i++)
        {
            // The step is scaleLerpStep blended toward the current scale: scale 1, dt 0.016 and
            // scaleSpeed 0.6 give about 0.0101 per axis. The bound is checked before the step is
            // applied, so the scale can pass it by one step.
            var lerpStep = Vector3.Lerp(scaleLerpStep, items[i].localScale, Time.deltaTime * scaleSpeed);
            if (i == itemIndex)
            {   
                if (items[i].localScale.x <= selectedItemScale)
                {
                    items[i].localScale += lerpStep;
                }
            }
            else
            {
                if (items[i].localScale.x >= itemScale)
                {
                    items[i].localScale -= lerpStep;
                }
            }
        }
    }
}
