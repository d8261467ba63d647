/*
 * Offers a one-tap choice of dragon soul and sends the choice to the server, optionally keeping a
 * Lua coroutine suspended while the panel is open. FirstBattleShow stores and suspends the
 * coroutine. Choosing a soul or disabling the panel resumes it and clears the field, so a stored
 * coroutine is resumed at most once through either path. OnEnable sets the two soul icons for the
 * player's role and closes the panel if no player is loaded.
 */
using UnityEngine;

    // 龙魂兑换类
    public class DragonSoulFetchPanel : PanelBase
    {
        public static DragonSoulFetchPanel Me;
        /// <summary>
        /// Data value of the chosen soul button; 0 means nothing is selected.
        /// </summary>
        private int m_LastSelected = 0;

        private UniLuaCSharpCoroutine m_LuaCoro;

        public DragonSoulFetchPanel()
        {
            Me = this;
        }

        protected override void OnPanelAttach()
        {
            IsNeedAdjustPanelDepth = true;
            IsNeedCullColliderEvent = false;
            IsNeedShowPlayerCurrency = false;

            base.OnPanelAttach();
        }

        public override void OnEnable()
        {
            base.OnEnable();

            MainPlayerBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

            if (null == playerComponent)
            {
                // With no player component there is no role to pick icons by, so the panel closes
                // after 0.5 seconds.
                if (null != TSingletonX<UtilGlobalTimer>.Me) TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(0.5f, ClosePanel, false);
                return;
            }

            var role = playerComponent.GetValueT<Role>("Role", Role.Role_Num);

            var sprite = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "DragonSoulTexture_1000.DragonSoulIcon_1000");
            // Rows 1 and 2 of dragonSoulIcon supply the icons of the two soul slots, each indexed
            // by the role's value.
            sprite.spriteName = ItemUtil.dragonSoulIcon[1][(int)role];

            sprite = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "DragonSoulTexture_2000.DragonSoulIcon_2000");
            sprite.spriteName = ItemUtil.dragonSoulIcon[2][(int)role];
        }

        public override void OnDisable()
        {
            base.OnDisable();

            UniLuaCSharpCoroutine luaCoro = m_LuaCoro;
            // The field is cleared before Resume so that a resumed coroutine or a later close
            // cannot resume it a second time.
            m_LuaCoro = null;
            if (luaCoro != null) luaCoro.Resume();
        }

        #region 界面的响应

        // 选择了龙魂
        private void OnDragonSoulSelected(GameObject go)
        {
            if (null == go)
            {
                return;
            }

            NGUIX_UIUserData data = go.GetComponent<NGUIX_UIUserData>();

            if (null == data)
            {
                return;
            }

            // Buttons with no stored value are ignored.
            if (data.IntValue == 0)
            {
                return;
            }

            m_LastSelected = data.IntValue;

            // 直接选了龙魂就拿走 不用确认了
            OnFetchConfirmSure();
        }

        // 点击了确认取回
        private void OnFetchConfirmSure()
        {
            if (m_LastSelected == 0)
            {
                return;
            }

            uint lastSelected = (uint)m_LastSelected;

            // Clearing the selection before sending makes a second click do nothing until a new
            // soul is chosen.
            m_LastSelected = 0;

            if (lastSelected == 0)
            {
                return;
            }

            if (m_LuaCoro != null)
            {
                // The coroutine is resumed and cleared before ClosePanel, so OnDisable finds no
                // coroutine to resume again.
                m_LuaCoro.Resume();

                m_LuaCoro = null;
            }

			RequestDragonSoulGiftClientCmd cmd = new RequestDragonSoulGiftClientCmd();
            // The selection is narrowed to ushort for the request; values above 65535 would wrap.
            cmd.base_id = (ushort)lastSelected;
			Network.Message.SendCommand( ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (byte)dragon_soul_command.REQUEST_DRAGON_SOUL_GIFT_CLIENTCMD_C, cmd );

            ClosePanel();
            
            if (FirstBattleGuidePanel.Me)
            {
                FirstBattleGuidePanel.Me.SetDragonSoulId(lastSelected);
            }

        }

        // 点击了取消取回
        private void OnFetchConfirmCancel()
        {
            m_LastSelected = 0;
        }

        #endregion


        #region 对外接口
        /// <summary>
        /// Shows the panel and pauses the caller's Lua coroutine until a soul is picked in
        /// OnFetchConfirmSure or the panel is disabled.
        /// </summary>
        public void FirstBattleShow(UniLuaCSharpCoroutine luaCor)
        {
            ShowPanel();
            m_LuaCoro = luaCor;
            if (m_LuaCoro != null)
            {
                m_LuaCoro.Suspend();
            }
        }

        #endregion
    }
