/*
 * Resizes its own UI widget to a given width, keeping its aspect ratio.
 */
using UnityEngine;

public class NewMissionsPackUIController : MonoBehaviour
{
    [SerializeField]
    private UIAction storeButton;

    public UIAction StoreButton
    {
        get { return this.storeButton; }
    }

    public void UpdatePackUISize(int width)
    {
        UIWidget root = this.gameObject.GetComponent<UIWidget>();
        // For a 200x100 widget and width 300, scale is 1.5 and height becomes 150.
        float scale = width / (float)root.width;
        root.width = width;
        root.height = (int)(root.height * scale);

    }   


}
