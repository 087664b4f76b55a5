/*
 * One slide of the theme picker. It shows the theme's board color and the gradient's end color
 * (Evaluate(1)) in two swatches, plus a lock icon. A handler on the theme's lock event keeps the
 * icon in step with later unlocks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeContentScreen : MonoBehaviour
{
    public GameObject color1;
    
    public GameObject color2;
    
    public GameObject color3;

    public GameObject lockedIcon;

    public ColorTheme theme { get; private set; }

    public void Initialize(ColorTheme theme)
    {
        // Each Initialize call adds another handler to the theme's event.
        theme.OnLockedStatusSet += (sender, status) => { UpdateLockedStatus(status); };
        
        this.theme = theme;
        
        color2.GetComponent<Image>().color = theme.Board;
        color3.GetComponent<Image>().color = theme.BlockGradient.Evaluate(1);

        // The theme stores unlocked, while this method takes locked, so the value is negated.
        UpdateLockedStatus(!theme.unlocked);
    }

    public void UpdateLockedStatus(bool locked)
    {
        if (lockedIcon)
        {
            lockedIcon.SetActive(locked);
        }
    }
}
