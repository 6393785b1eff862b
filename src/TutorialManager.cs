/*
 * Runs the tutorial around a single brick. StartTutorial sends the brick left, raises START and
 * lifts its sprites onto the UI sorting layer. Update then eases the brick to a stop at x = 0, and
 * an animation callback raises READY_TO_CHOP. A click triggers the hide animation, whose callback
 * restores the sprites. Once the brick reports Chopped, it is sent off, END is raised and the
 * object deactivates itself on the next frame.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    public enum TUTORIAL_STATE { INIT, START, READY_TO_CHOP, END}

    public delegate void TutorialStateChangeEventHandler(TUTORIAL_STATE tutorialState);
    public event TutorialStateChangeEventHandler TutorialStateChanged;

    private BrickController brickController;

    private bool moveBrick;
    private TUTORIAL_STATE currentTutorialState;

    /// <summary>
    /// Smallest distance to x = 0 seen so far; starting at 10 lets the first reading under 0.8
    /// replace it.
    /// </summary>
    private float distanceToZeroPoint = 10f;


    SpriteRenderer[] brickSpriteRenderers;
    /// <summary>
    /// Original sorting layer and mask settings, saved by renderer index so
    /// SetBrickRenderersToDefault can put them back.
    /// </summary>
    int[] brickSortingLayers;
    SpriteMaskInteraction[] brickMaskInteraction;

    private void Awake()
    {
        Singleton.TutorialManager = this;
    }

    public void StartTutorial(BrickController brick)
    {
        this.brickController = brick;
        brickController.MoveWithSpeed(new Vector2(-5f, 0));

        moveBrick = true;

        ChangeState(TUTORIAL_STATE.START);

        GetComponent<Animator>().enabled = true;

        SetBrickRenderersToUI();
    }

    /// <summary>
    /// Must run before SetBrickRenderersToDefault, which reads the arrays filled here.
    /// </summary>
    void SetBrickRenderersToUI()
    {
        brickSpriteRenderers = brickController.GetComponentsInChildren<SpriteRenderer>();
        brickSortingLayers = new int[brickSpriteRenderers.Length];
        brickMaskInteraction = new SpriteMaskInteraction[brickSpriteRenderers.Length];

        for (int i = 0; i < brickSpriteRenderers.Length; i++)
        {
            brickSortingLayers[i] = brickSpriteRenderers[i].sortingLayerID;
            brickMaskInteraction[i] = brickSpriteRenderers[i].maskInteraction;
            brickSpriteRenderers[i].sortingLayerID = SortingLayer.NameToID("UI");
            brickSpriteRenderers[i].maskInteraction = SpriteMaskInteraction.None;
        }
    }

    void SetBrickRenderersToDefault()
    {
        Debug.Log("SET BRICK RENDERERS TO DEFAULT");
        for (int i = 0; i < brickSpriteRenderers.Length; i++)
        {
            brickSpriteRenderers[i].sortingLayerID = brickSortingLayers[i];
            brickSpriteRenderers[i].maskInteraction = brickMaskInteraction[i];
        }
    }

    /// <summary>
    /// Raises the event only on a real change; the first value is INIT, the enum's default.
    /// </summary>
    void ChangeState(TUTORIAL_STATE state)
    {
        if (state != currentTutorialState)
        {
            currentTutorialState = state;
            OnTutorialStateChanged(currentTutorialState);
        }
    }
    private void OnTutorialStateChanged(TUTORIAL_STATE tutorialState)
    {
        if (TutorialStateChanged != null)
        {
            TutorialStateChanged(tutorialState);
        }
    }

    public void HideTutorialAnimationCallback()
    {
        SetBrickRenderersToDefault();
        GetComponent<Animator>().enabled = false;
    }

    public void ShowTutorialAnimationCallback()
    {
        ChangeState(TUTORIAL_STATE.READY_TO_CHOP);
    }

    private void Update()
    {
        if (currentTutorialState == TUTORIAL_STATE.END)
        {
            gameObject.SetActive(false);
            return;
        };

        
        if (moveBrick)
        {
            Vector2 centerPosition = brickController.GetBrickCenterPosition();
            centerPosition.y = 0f;
            // With y zeroed, this is just |x| of the brick's centre.
            var distanceToZero = Vector2.Distance(centerPosition, Vector2.zero);

            if (distanceToZero < 0.8f)
            {
                // The stored distance only shrinks, so the speed never rises again; e.g. at 0.5
                // units the velocity is -0.5, at 0.2 it is -0.2, and under 0.01 the brick stops.
                if (distanceToZero < distanceToZeroPoint)
                {
                    distanceToZeroPoint = distanceToZero;
                }

                brickController.MoveWithSpeed(new Vector2(-distanceToZeroPoint , 0f));

                if (distanceToZero < 0.01f)
                {
                    moveBrick = false;
                    brickController.MoveWithSpeed(Vector2.zero);
                }
            }
          
        }


        // Clicks outside READY_TO_CHOP are ignored.
        if (currentTutorialState == TUTORIAL_STATE.READY_TO_CHOP && Input.GetMouseButtonDown(0))
        {
            GetComponent<Animator>().SetTrigger("HideTutorial");
        }

        // Sets moveBrick again, but the END check at the top deactivates the object on the next
        // frame before the easing code can run.
        if(brickController != null && brickController.Chopped)
        {
            brickController.MoveWithSpeed(new Vector2(-5f, 0));
            moveBrick = true;

            ChangeState(TUTORIAL_STATE.END);
        }
    }
}
