/*
 * Shows one role in a list. OnDataSet writes the role's name and colour. When an icon atlas and
 * image are assigned and the role has a "main" icon, it also sets a sprite looked up in the atlas.
 * Clicking the optional button plays a sound and raises the item's activation event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class RoleListItem : ListItem<Role>
{
    public TextMeshProUGUI roleName;
    public Button button;
    public SpriteAtlas RoleIconAtlas;
    public Image RoleIconImage;

    private void Start()
    {
        if(button != null)
        {
            button.onClick.AddListener(() => 
            {
                this.PlaySound("Sound/Common/ClickSound");
                this.RaiseOnItemActivated();
            });
        }
    }

    protected override void OnDataSet(Role role)
    {
         roleName.SetText(role.Name);
         roleName.color = role.Color;

        if(RoleIconAtlas != null && RoleIconImage !=null && role.Icons.ContainsKey("main"))
        {
            var icon = RoleIconAtlas.GetSprite(role.Icons["main"]);
            // A name missing from the atlas gives null, which leaves the image's current sprite in
            // place.
            if(icon!=null)
            {
                RoleIconImage.sprite = RoleIconAtlas.GetSprite(role.Icons["main"]);
            }
        }
    }
}
