/*
 * Plays an entity's death clip once per death: OnPlayDeathAnimation picks "death", or "death_back"
 * when move flag 131072 is set and that clip exists, and marks it played; OnEntityStateChanged
 * clears the mark and stops both clips whenever state 1 is no longer set, so a later death can
 * play again.
 */
using System;
using UnityEngine;

public class EntityDeathExhibitComponent : EntityComponent
{
    protected bool m_DeathPlayed;
    protected string m_DeathAnim = "";

    public override void OnInit()
    {
        m_DeathPlayed = false;
        m_DeathAnim = "";

        RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);
        RegisterEvent((int)EntityEvent.OnPlayDeathAnimation, OnPlayDeathAnimation);
    }

    void OnEntityStateChanged(System.Object arg)
    {
        if (!this.HasEntityState(1))
        {
            this.m_DeathPlayed = false;
            this.m_DeathAnim = "";

            this.StopAnimation("death");
            this.StopAnimation("death_back");
        }
    }

    public void OnPlayDeathAnimation(System.Object arg)
    {
        if (this.m_DeathPlayed) return;

        Animation animation = this.GetAnimation();
        if (null == animation) return;
        string name = "death";
        if (EntityUtil.HasMoveFlag(this, 131072u))
        {
            AnimationState backState = animation["death_back"];
            if (backState) name = "death_back";
        }

        AnimationState state = animation[name];
        if (state)
        {
            this.m_DeathAnim = name;
            m_DeathPlayed = true;
            // Layer 1 at full weight, with StopAll, keeps the death clip from being blended with
            // lower-layer clips.
            state.layer = 1;
            state.weight = 1.0f;
            this.CrossFadeAnimation(name, 0.15f, PlayMode.StopAll);
        }
    }
}
