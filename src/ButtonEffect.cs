/*
 * Button subclass that routes Unity's click to one callback set by AddListener, playing a sound
 * and a vibration first. It can also play a squash-and-stretch tween on pointer down. Start makes
 * every tint color white and wires the down, up and exit delegates. A button named PlayButton gets
 * a longer tween chain that also resets PlayerSystem.PlayButtonTime. After a click, Update counts
 * gapTime and sets interactable back to true after about two seconds. OnDisable and OnDestroy kill
 * any running tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonEffect : UnityEngine.UI.Button, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    #region interface IPointerDownHandler Member
    /// <summary>
    /// 鼠标 按下Button
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown();
        }
    }
    #endregion
    #region interface IPointerUpHandler Member
    /// <summary>
    /// 鼠标 抬起Button
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp();
        }
    }
    #endregion
    #region interface IPointerExitHandler Member
    /// <summary>
    /// 鼠标 离开Button
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit();
        }
    }
    #endregion
    /// <summary>
    /// 鼠标 按下Button
    /// </summary>
    public VoidDelegate onDown;
    /// <summary>
    /// 鼠标 抬起Button
    /// </summary>
    public VoidDelegate onUp;
    /// <summary>
    /// 鼠标 离开Button
    /// </summary>
    public VoidDelegate onExit;
    /// <summary>
    /// 按钮回调函数
    /// </summary>
    private System.Action buttonAction;
    /// <summary>
    /// 按钮组件
    /// </summary>
    private Button button;

    /// <summary>
    /// After the first click this starts at 0.2, so the reset in Update comes after about 1.8 s.
    /// Later cycles start from 0 and take a full 2 s.
    /// </summary>
    public float gapTime = 0.2f;
    public bool isClick = false;

    /// <summary>
    /// 是否大按钮按下
    /// </summary>
    private bool isDown = false;

    /// <summary>
    /// 是否有渐变效果
    /// </summary>
    private bool isShowButtonEffect;

    public delegate void VoidDelegate();
    protected override void Awake()
    {
        button = this.GetComponent<Button>();
        onClick.AddListener(OnButtonClick);
    }

    protected override void Start()
    {
        // All tint states are white with a multiplier of 1, so the button's color never changes
        // between states. Only the scale tween gives press feedback.
        ColorBlock colorBlock = new ColorBlock();
        colorBlock.normalColor = Color.white;
        colorBlock.highlightedColor = Color.white;
        colorBlock.pressedColor = Color.white;
        colorBlock.selectedColor = Color.white;
        colorBlock.disabledColor = Color.white;
        colorBlock.colorMultiplier = 1.0f;
        button.colors = colorBlock;
        onDown = OnDown;
        onUp = OnUp;
        // onExit shares the handler used for pointer up, so dragging off the button is treated
        // like releasing it.
        onExit = onUp;

        // The longer scale chain and the PlayButtonTime reset apply only to a GameObject named
        // exactly PlayButton.
        if (this.transform.name == "PlayButton")
        {
            isPlayButtonScale = true;
            isCanPlayButtonScale = true;
        }
    }

    protected override void OnEnable()
    {
        // Each time the button is enabled it becomes interactable again, whatever state the click
        // timer is in.
        interactable = true;
    }

    /// <summary>
    /// 按钮放大缩小
    /// </summary>
    public bool isPlayButtonScale;
    public bool isCanPlayButtonScale;

    private void Update()
    {
        if (isClick)
        {
            gapTime += Time.deltaTime;
            // Once more than two seconds have passed since the click, the counter resets and
            // interactable is set to true.
            if (gapTime > 2)
            {
                gapTime = 0;
                interactable = true;
                isClick = false;
            }
        }
    }

    /// <summary>
    /// 按钮动画
    /// </summary>
    /// <param name="buttonAction"></param>
    /// <param name="isShowButtonEffect"></param>
    public void AddListener(System.Action buttonAction, bool isShowButtonEffect = true)
    {
        // Only one callback is kept, and a later call replaces the earlier one along with its
        // effect flag.
        this.buttonAction = buttonAction;
        this.isShowButtonEffect = isShowButtonEffect;
    }

    private void OnDown()
    {
        if (isShowButtonEffect)
        {
            // PlayButton path: a settle to 1, then 1.1x0.9, 0.9x1.1, 0.95x1.05, back to 1 and a
            // 0.1 s hold. That is 0.45 s in all, after which the play-button timer restarts and
            // isPlayButtonScale becomes true again.
            if (isCanPlayButtonScale)
            {
                isPlayButtonScale = false;
                transform.DOScale(Vector3.one, 0.05f).OnComplete(() =>
                {
                    transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.1f).OnComplete(() =>
                    {
                        transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.1f).OnComplete(() =>
                        {
                            transform.DOScale(new Vector3(0.95f, 1.05f, 1), 0.05f).OnComplete(() =>
                            {
                                transform.DOScale(Vector3.one, 0.05f).OnComplete(() =>
                                {
                                    transform.DOScale(Vector3.one, 0.1f).OnComplete(() =>
                                    {
                                        PlayerSystem.PlayButtonTime = 0;
                                        isPlayButtonScale = true;
                                    });
                                });
                            });
                        });
                    });
                });
                return;
            }

            // Ordinary path: a 0.3 s squash-and-stretch chain ending at unit scale. Each step
            // starts from the OnComplete of the one before.
            this.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.1f).OnComplete(() =>
            {
                this.transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.1f).OnComplete(() =>
                {
                    this.transform.DOScale(new Vector3(0.95f, 1.05f, 1), 0.05f).OnComplete(() =>
                    {
                        this.transform.DOScale(Vector3.one, 0.05f);
                    });
                });
            });
        }
    }

    private void OnUp()
    {
    }

    private void OnButtonClick()
    {
        // Setting isClick starts the timer in Update. The sound and vibration play on every click,
        // whether or not the scale effect is on.
        isClick = true;
        AudioManager.GetInstance().SoundPlay("Button", false);
        SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);

        if (isShowButtonEffect)
        {
            buttonAction?.Invoke();
            return;
        }
        buttonAction?.Invoke();
    }

    /// <summary>
    /// 执行回调
    /// </summary>
    private void Click()
    {
        if (buttonAction != null)
        {
            buttonAction();
        }
    }

    protected override void OnDisable()
    {
        // DOKill stops the scale chain. OnComplete callbacks of killed tweens do not run,
        // so the end state of the play button chain is set here.
        transform.DOKill();
        if (isCanPlayButtonScale)
        {
            transform.localScale = Vector3.one;
            PlayerSystem.PlayButtonTime = 0;
            isPlayButtonScale = true;
        }
    }

    protected override void OnDestroy()
    {
        // Killing the tweens stops nested OnComplete callbacks from touching a destroyed
        // transform, and clearing the delegates drops the pointer handlers.
        transform.DOKill();
        onDown = null;
        onUp = null;
        onExit = null;
    }
}
