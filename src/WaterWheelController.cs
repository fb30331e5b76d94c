/*
 * Sets up the role water wheel from per-role lot counts. SetRoleLotInfo must come first.
 * SetSelectedRole then takes the chosen role out of that dictionary and fills the selected slot
 * and every other slot with a role and its odds. It records which role each slot holds so that
 * OnRoleChanged can show that slot's lots. OnWheelSettled shows the selected role.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WaterWheelController : UIController
{
	public Animator WheelAnimator;

	public TextMeshProUGUI CurrentRoleLabel;

	public WaterWheelRoleController SelectedRoleSlot;

	public TextMeshProUGUI CurrentRoleLots;
	public TextMeshProUGUI CurrentRoleTotalLots;

	public WaterWheelRoleController[] OtherRoleSlots;

	public ImageLoader ConsumedScrollImage;

	private Dictionary<Role, RoleLotInfo> roleLotInfo_;
	private Role selectedRole_;

	private CustomizationScrollData consumedScroll_;

	private List<Role> OtherRoleSlotRoles =
		new List<Role>();

	public void SetRoleLotInfo(Dictionary<Role, RoleLotInfo> roleLotInfo)
	{
		roleLotInfo_ = roleLotInfo;
	}

	public void SetSelectedRole(Role role)
	{
		selectedRole_ = role;

		var lotInfo = roleLotInfo_[role];

		// Removes the role from the caller's dictionary, since only the reference was stored; the
		// role must be a key.
		roleLotInfo_.Remove(role);


		var roles = new Role[roleLotInfo_.Keys.Count];

		roleLotInfo_.Keys.CopyTo(roles, 0);
		var rolesLength = roles.Length;

		var index = 0;
		foreach (var slot in OtherRoleSlots)
		{
			// Slots wrap when fewer roles remain than slots; for example, three roles over five
			// slots give roles 0, 1, 2, 0, 1.
			var r = roles[index % rolesLength];
			
			slot.RoleLabel.SetText(r.Name);
			slot.RoleLabel.color = r.Color;
			// Odds are lots over total lots as a rounded percent; for example, 1 of 3 lots gives
			// "33%".
			slot.OddsLabel.SetText(
				Mathf.Round(roleLotInfo_[r].Lots / (float) roleLotInfo_[r].TotalLots * 100f) +
				"%");

			OtherRoleSlotRoles.Add(r);
			
			index++;
		}
        
		SelectedRoleSlot.RoleLabel.SetText(role.Name);
		SelectedRoleSlot.RoleLabel.color = role.Color;
		SelectedRoleSlot.OddsLabel.SetText(Mathf.Round(lotInfo.Lots / (float) lotInfo.TotalLots * 100f) +
		                                   "%");
	}

	public void SetScrollConsumed(CustomizationScrollData scrollData)
	{
		consumedScroll_ = scrollData;

		ConsumedScrollImage.Load(consumedScroll_.TileFile);
	}

	public void Spin()
	{
		WheelAnimator.SetTrigger("Start");
	}

	public void Hide()
	{
		WheelAnimator.SetTrigger("Start");
	}

	public void OnRoleChanged(int index)
	{
		PlaySound("Sound/WaterWheel/Click1");
		// index is a slot position in OtherRoleSlotRoles, which never holds the selected role.
		CurrentRoleLabel.SetText(OtherRoleSlotRoles[index].Name);
		CurrentRoleLabel.faceColor = OtherRoleSlotRoles[index].Color;

		RoleLotInfo info = roleLotInfo_[OtherRoleSlotRoles[index]];

		CurrentRoleLots.SetText(info.Lots.ToString());
		CurrentRoleTotalLots.SetText(info.TotalLots.ToString());
	}

	public void OnWheelSettled()
	{
		PlaySound("Sound/WaterWheel/Click1");
		CurrentRoleLabel.SetText(selectedRole_.Name);
		CurrentRoleLabel.faceColor = selectedRole_.Color;
	}

	public void OnEnable()
	{
		// HasScroll is set only here, so SetScrollConsumed must run before the wheel is enabled.
		if (consumedScroll_ != null)
		{
			WheelAnimator.SetBool("HasScroll", true);
		}
	}
}
