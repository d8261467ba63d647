/*
 * Shows the details of one instance chosen by id: name, recommended power, strength cost,
 * experience, preview image, first-clear reward and up to five drop items. It then asks the server
 * for the instance's time counts. Drop items are created as temporary items in ItemManager, and
 * their ids are kept in m_TempItemThisids and removed on the next show and on disable. Server
 * replies update the cached counters and the times label. The quick button starts on-hook only at
 * an SSS score, and EnterInstance checks the player's strength before asking to enter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



    public class InstanceExplainPanel : PanelBase
    {
        public static InstanceExplainPanel Me;

        private ushort SelectInstanceId;

        private UILabel InstanceName;

        // 推荐战力
        private UILabel SuitablePower;

        // 体力消耗
        private UILabel NeedStrength;

        // 经验获得
        private UILabel AwardExp;

        // 图片显示
        private NGUIX_UITextureHolder ExplainImageHolder;

        private GameObject SpriteFirstPassFlag;

        private GameObject FirstPassMask;

        private GameObject TimeLimit;

        /// <summary>
        /// Copies of the last time-count replies; the times label reads normalInsInfo.
        /// </summary>
        private RetHideBossTimesClientCmd hideBossInfo = new RetHideBossTimesClientCmd();
        private RetNormalPernalTimesClientCmd normalInsInfo = new RetNormalPernalTimesClientCmd();


        /// <summary>
        /// Ids of the temporary items made for the drop grids, kept so they can be removed later.
        /// </summary>
        private List<uint> m_TempItemThisids = new List<uint>();

        public InstanceExplainPanel()
        {
            Me = this;
        }

        protected override void OnPanelAttach()
        {
            IsNeedAdjustPanelDepth = true;
            base.OnPanelAttach();
            InstanceName = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "InstanceName");
            ExplainImageHolder = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "TextureMapPreview");
            SuitablePower =  CoreUtility.findGameObjectComponent<UILabel>(gameObject, "SuitablePower");
            NeedStrength = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "NeedStrength");
            AwardExp = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "ExpGot");
            SpriteFirstPassFlag = CoreUtility.findGameObject(gameObject, "SpriteFirstPassFlag");
            FirstPassMask = CoreUtility.findGameObject(gameObject, "FirstPasMask");
            TimeLimit = CoreUtility.findGameObject(gameObject, "InstanceTimes");
            UIItemGridAgent[] Girds = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
      
            foreach(UIItemGridAgent gridAgent in Girds)
            {
                // Each UIItemGridAgent, inactive ones included, gets a UIItemGrid built from its
                // settings, and clicking that grid shows item tips.
                UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(gridAgent.gameObject);
                if (grid)
                {
                    grid.CopyFromAgent();
                    grid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
                }
            }
        }

        protected override void WantShowPanel()
        {
            // Replays the last chosen instance when the panel loads after a call that found no
            // gameObject; INSTANCE_CENTER is skipped.
            if (SelectInstanceId != (int)InstanceType.INSTANCE_CENTER)
                SetInstanceExplainPanel(SelectInstanceId);
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // Runs with the cached counters, which may come from an earlier reply until the new
            // one arrives.
            ResetInstanceTimesLimit();
        }

        public override void OnDisable()
        {
            base.OnDisable();

            RemoveTempWatchItem();
        }

        private void RemoveTempWatchItem()
        {
            for (int i = 0, imax = m_TempItemThisids.Count; i < imax; i++)
            {
                TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemThisids[i]);
            }

            m_TempItemThisids.Clear();
        }

        public void SetInstanceExplainPanel(ushort id)
        {
            // Removing the previous temporary items first keeps them from piling up when the panel
            // is reused for another instance.
            RemoveTempWatchItem();

            SelectInstanceId = id;

            ShowPanel();

            if (null == gameObject)
            {
                return;
            }

            // 副本名字部分显示
            InstanceEntry entry = RCD.InstanceEntry(SelectInstanceId);
            InstanceName.text = entry.Name;
            SuitablePower.text = entry.FightNum.ToString();
            NeedStrength.text = entry.NeedStrength.ToString();
            AwardExp.text = entry.AwardExp.ToString();
            ExplainImageHolder.ChangeTexture(entry.ExplainImage);
            var texture = ExplainImageHolder.gameObject.GetComponent<UITexture>();

            if (null != texture)
            {
                texture.color = entry.TexColor;
                texture.flip = (UITexture.Flip)entry.FlipTexture;
            }

            ushort awardItemBaseId = 0, awardItemNum = 0; // 副本的首杀掉落奖励
            MainPlayerBaseComponent info = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != info)
            {
                // A missing role counts as warrior; roles other than warrior and rabbi get no
                // first-clear reward.
                Role role = info.GetValueT<Role>("Role", Role.Role_Warrior);
                uint[] firstAward = null;
                if (Role.Role_Warrior == role)
                {
                    // The award has the form "base id=count", so "2001=3" gives base id 2001 and
                    // count 3.
                    firstAward = CoreStringTools.StringToUInts(entry.WarFirstAward, '=');
                }
                else if (Role.Role_Rabbi == role)
                {
                    firstAward = CoreStringTools.StringToUInts(entry.RabbiFirstAward, '=');
                }
                if (firstAward != null && firstAward.Length >= 2)
                {
                    awardItemBaseId = (ushort)firstAward[0];
                    awardItemNum = (ushort)firstAward[1];
                }
            }

            // Drops are '|'-separated base ids; with "3001|3002" and the award above, the list
            // becomes 2001, 3001, 3002, with the award in slot 0.
            uint[] dropItems = CoreStringTools.StringToUInts( entry.ItemLost, '|');
            if (awardItemBaseId != 0)
            {
                uint[] newArray = new uint[dropItems.Length + 1];

                newArray[0] = awardItemBaseId;

                System.Array.Copy(dropItems, 0, newArray, 1, dropItems.Length);

                dropItems = newArray;
            }

            // 副本的首通掉落
            bool isNeedFirstShowFlag = 0 != awardItemBaseId; // 是否需要显示首通标识
            SpriteFirstPassFlag.SetActive(isNeedFirstShowFlag);
            if (isNeedFirstShowFlag)
            {
                var score = InstanceUtil.GetInstanceScore(SelectInstanceId);
                // A score of 0 hides the mask over the first-clear flag; any other score shows it.
                if (0 == score)
                {
                    FirstPassMask.SetActive(false);
                }
                else
                {
                    FirstPassMask.SetActive(true);
                }
            }
            else
            {
                FirstPassMask.SetActive(false);
            }

            //副本掉落显示
            for (int i = 0; i < 5; i++)
            {
                UIItemGrid gridItem = CoreUtility.findGameObjectComponent<UIItemGrid>(gameObject, "ItemGrid_" + i.ToString());
              
                if (i < dropItems.Length)
                {
                    gridItem.gameObject.SetActive(true);
                    ClientItemData itemData = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(dropItems[i]);

                    if (i == 0 && awardItemBaseId != 0 && itemData != null)
                    {
                        // This applies only to slot 0, which holds the award whenever
                        // awardItemBaseId is nonzero.
                        itemData.ServerData.item_base.num = awardItemNum;//显示首通掉落的个数，不是1
                    }
                    if (itemData != null)
                    {
                        // The id is recorded so RemoveTempWatchItem can drop the temporary item
                        // later.
                        m_TempItemThisids.Add(itemData.ItemThisID);
                        gridItem.SetGridItem(itemData);
                        String color = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemData.ClientData.Quality);
                        String name = color + itemData.ClientData.ShortName;
                        UIControlUtil.SetLabelText(gridItem.gameObject, "Name", name);
                    }
                }
                else
                {
                    gridItem.Clean();
                    gridItem.gameObject.SetActive(false);
                }
            }

            // 显示quick按钮是否可用
            Score s = TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem[SelectInstanceId].score;

            UISprite quickDoneBtn = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "QuickDoneBtn");
            if (quickDoneBtn != null)
            {
                // The sprite reflects the same SSS score rule that OnQuickDoneBtnClicked checks.
                quickDoneBtn.spriteName = (s == Score.InstanceScore_SSS) ?
                    "button_big_01" : "button_big_02";
            }

            //请求服务器副本次数信息
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.GET_HIDE_BOSS_TIMES_INFO_CLIENTCMD_C, new GetHideBossTimesClientCmd());
            // The normal-times request carries this instance id; OnRetNormalPernalTimesClient
            // takes a reply of that type and refreshes the label.
            GetNormalPernalTimesClientCmd cmd = new GetNormalPernalTimesClientCmd();
            cmd.fb_id = id;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.GET_NORMAL_PERNAL_TIMES_INFO_CLIENTCMD_C, cmd);
        }

        private void OnQuickDoneBtnClicked()
        {
            InstanceEntry entry = RCD.InstanceEntry(SelectInstanceId);
            if (entry == null)
            {
                return;
            }
            Score s = TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem[SelectInstanceId].score;
            // Below SSS only a broadcast message is shown, and the panel stays open.
            if (s != Score.InstanceScore_SSS)
            {
                if (BroadcastPanel.Me != null)
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NeedThreeStars"));
                }
            }
            else
            {
                if (entry == null)
                {
                    return;
                }

                // Instances with IsCanOnHook 0 get a system chat message instead.
                if (entry.IsCanOnHook == 0)
                {
                    string strContents = Localization.Get("Onhook_CanotOnhook");
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strContents);
                    return;
                }

                if (OnhookPanel.Me != null)
                {
                    OnhookPanel.Me.OnhookThisInstance(SelectInstanceId);

                }
                // The panel closes whether or not OnhookPanel exists.
                ClosePanel();
            }
        }

        private void EnterInstance()
        {
            InstanceEntry entry = RCD.InstanceEntry(SelectInstanceId);
            if (entry == null)
            {
                
                return;
            }
            // 检测客户端自身的体力是否够
            uint strength = 0;
            MainPlayerBaseComponent playerInfo = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != playerInfo)
            {
                // Without a player component, strength stays 0, so any instance with a strength
                // cost is refused.
                strength = playerInfo.GetValueT<uint>("Strength", 0);
            }

            if (strength < entry.NeedStrength)
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Strength_NotEnough"));
                // When strength is short, a chat message is added and AddStrenghPanel is asked to
                // show, if it exists.
                if (AddStrenghPanel.Me != null) { AddStrenghPanel.Me.WantToShowPanel(); }
                return;
            }

            InstanceUtil.RequestIntoInstance(SelectInstanceId);
            SoundClipEntry soundCmdEntry = RCD.SoundClipEntry((int)Soundclip.L_BtnClick1);
            string soundName = null != soundCmdEntry ? soundCmdEntry.Name : "";
            SoundUtil.PlaySound(soundName);

            // Sets the panel shown on return to town to the world map.
            BackTownShowPanelUtil.PanelType = BackTownShowPanelType.WorldMapPanel;
        }

        //检查副本次数限制
        void ResetInstanceTimesLimit()
        {
            List<ushort> Ids = RCD.GetAllInstanceGroupId();
            bool have = false;
            foreach (ushort id in Ids)
            {
                InstanceGroupEntry entry = RCD.InstanceGroup(id);
                if (entry != null)
                {
                    // The times widget appears only if some instance group lists this instance as
                    // a value in its HideBossOpenCondition pairs.
                    int index = entry.HideBossOpenCondition.FindIndex(pair => pair.Value == SelectInstanceId);
                    if (-1 != index)
                    {
                        have = true;
                        break;
                    }
                }
            }
            TimeLimit.SetActive(have);
            if(have)
            {
                // The elite label is blanked, and the instance label shows remaining over max, so
                // max 5 and used 2 give "3/5".
                UIControlUtil.SetLabelText(TimeLimit, "EliteTimes", "");
                UIControlUtil.SetLabelText(TimeLimit, "InsTimes", (normalInsInfo.max_times - normalInsInfo.used_times).ToString()
                    + "/" + normalInsInfo.max_times.ToString());
            }
        }

        #region 网络消息
        public void OnRetHideBossTimesClient(RetHideBossTimesClientCmd cmd)
        {
            // Copies the two counters into the panel's own object; nothing is refreshed here.
            hideBossInfo.max_times = cmd.max_times;
            hideBossInfo.used_times = cmd.used_times;
        }

        public void OnRetNormalPernalTimesClient(RetNormalPernalTimesClientCmd cmd)
        {
            normalInsInfo.max_times = cmd.max_times;
            normalInsInfo.used_times = cmd.used_times;
            // ShowPanel runs first so the label can be refreshed; if the panel is not loaded yet,
            // the counters wait for OnEnable.
            ShowPanel();

            if (null == gameObject)
            {
                return;
            }
            ResetInstanceTimesLimit();
        }
        #endregion
    }
