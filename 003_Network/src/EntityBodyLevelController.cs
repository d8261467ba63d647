/*
 * Groups the entity's skinned mesh renderers into one list per body level and shows only the
 * renderers of the current "BodyLevel" value. When an avatar attaches, every child renderer is
 * disabled. A renderer whose object name lacks "level" goes into every list, and one named with
 * "level"+k goes into list k. Changes to the property then toggle renderers from these lists, and
 * detaching the avatar empties them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class EntityBodyLevelController : EntityComponent
{
	/// <summary>
	/// One list per body level, index equal to the level value; a renderer shared by all levels
	/// sits in every list.
	/// </summary>
	public List<SkinnedMeshRenderer>[] BodyLevelSet = new List<SkinnedMeshRenderer>[EntityDisplayInfo.MAX_BODY_LEVEL];
	public override void OnPreInit()
	{
		for (int i = 0; i < EntityDisplayInfo.MAX_BODY_LEVEL; i++)
		{
			this.BodyLevelSet[i] = new List<SkinnedMeshRenderer>();
		}
		base.RegisterEvent((int)EntityEvent.OnAvatarAttached, new UtilEventHandler(this.OnAvatarAttached));
		base.RegisterEvent((int)EntityEvent.OnAvatarDetached, new UtilEventHandler(this.OnAvatarDeatched));
	}
	public override void OnInit()
	{
		base.ConnectProperty("BodyLevel", new UtilPropertyOnValueChanged(this.OnBodyLevelChanged));
		// Applies the starting value once; before an avatar attaches the lists are empty, so this
		// changes nothing.
		this.OnBodyLevelChanged("BodyLevel", 0, base.GetPropertyValue("BodyLevel"));
	}
	public override void OnShutDown()
	{
		for (int i = 0; i < EntityDisplayInfo.MAX_BODY_LEVEL; i++)
		{
			// Replaces the lists with fresh empty ones instead of clearing them.
			this.BodyLevelSet[i] = new List<SkinnedMeshRenderer>();
		}
	}
	private void OnBodyLevelChanged(string propertyId, object oldValue, object newValue)
	{
		// Unboxing needs the stored value to be exactly a uint, or the cast throws.
		uint num = (uint)newValue;
		// Out-of-range levels are ignored and leave the current visibility unchanged.
		if (num >= EntityDisplayInfo.MAX_BODY_LEVEL)
		{
			return;
		}
		// Other levels are disabled before the chosen level is enabled, so a renderer shared by
		// all lists ends up enabled.
		for (int i = 0; i < EntityDisplayInfo.MAX_BODY_LEVEL; i++)
		{
			if (i != (int)num && this.BodyLevelSet[i].Count > 0)
			{
				this.BodyLevelSet[i].ForEach(delegate(SkinnedMeshRenderer ren)
				{
					ren.enabled = false;
				});
			}
		}
		if (this.BodyLevelSet[(int)num].Count > 0)
		{
			this.BodyLevelSet[(int)num].ForEach(delegate(SkinnedMeshRenderer ren)
			{
				ren.enabled = true;
			});
		}
	}
	private void OnAvatarAttached(object arg)
	{
		Color rimColor = Color.black;
		float rimWidth = 0f;
		EntityDisplayInfo displayInfo = RCD.EntityDisplayInfo((int)this.GetValueT<uint>("LogicID", 0u));
		if (displayInfo != null)
		{
			rimColor = displayInfo.RimColorColor;
			rimWidth = displayInfo.RimWidth;
		}
		SkinnedMeshRenderer[] meshRenderers = CoreUtility.GetComponentsInChildrenNoMe<SkinnedMeshRenderer>(base.transform, true);
		foreach (SkinnedMeshRenderer meshRenderer in meshRenderers)
		{
			Material material = meshRenderer.material;
			if (null != material)
			{
				material.SetColor("_RimColor", rimColor);
				material.SetFloat("_RimWidth", rimWidth);
			}
			string objectName = meshRenderer.gameObject.name;
			meshRenderer.enabled = false;
			// Names without "level" are level-independent and join every list.
			if (!objectName.Contains("level"))
			{
				for (int i = 0; i < EntityDisplayInfo.MAX_BODY_LEVEL; i++)
				{
					this.BodyLevelSet[i].Add(meshRenderer);
				}
			}
			else
			{
				for (int k = 0; k < EntityDisplayInfo.MAX_BODY_LEVEL; k++)
				{
					// The first k whose "level"+k appears in the name wins. A name that contains
					// "level" but matches no k joins no list and stays disabled.
					if (objectName.Contains("level" + k.ToString()))
					{
						this.BodyLevelSet[k].Add(meshRenderer);
						break;
					}
				}
			}
		}
		// Every renderer was just disabled, so the current BodyLevel is emitted again to make the
		// chosen level visible with the newly filled lists.
		base.ForceEmitPropertyValueChanged("BodyLevel");
		this.SetValueT<uint>("BodyLevel", this.GetValueT<uint>("BodyLevel", 0u));
	}
	private void OnAvatarDeatched(object arg)
	{
		for (int i = 0; i < EntityDisplayInfo.MAX_BODY_LEVEL; i++)
		{
			this.BodyLevelSet[i].Clear();
		}
	}
}
