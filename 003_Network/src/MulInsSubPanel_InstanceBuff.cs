/*
 * Shows a choice of buffs for the current instance, sends the chosen buff's position to the
 * server, and runs a countdown of about ten seconds that closes the instance panels when it runs
 * out. ChangeInstanceId must run first so that m_InsBuffIdList holds the candidates. ToChooseBuff
 * then builds one grid per candidate and names each grid after the buff's hash key, and
 * BuffSelectGridClick parses that name back to find the buff's index. Chosen keys build up in
 * m_PlayerBuffList until OnEnterOtherInstance empties it, and ToChooseBuff turns them into the two
 * current-buff totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MulInsSubPanel_InstanceBuff : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
        m_BuffGridObj = CoreUtility.findGameObject(gameObject, "BuffGrid");
        m_BuffParentObj = CoreUtility.findGameObject(gameObject, "BuffParent");
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public void OnEnterOtherInstance()
    {
        // The timer is removed through the singleton only while the singleton still exists.
        if(TSingletonX<UtilGlobalTimer>.Me != null)
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(OnTimerBuffCountDown);
        m_PlayerBuffList.Clear();
        // A new list is assigned instead of calling Clear(). After ChangeInstanceId, the field
        // refers to the instance entry's own SelectBuff list, so clearing it would empty that
        // entry.
        m_InsBuffIdList = new List<HashKey>();
        gameObject.SetActive(false);
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public void ToChooseBuff()
    {
        gameObject.SetActive(true);
        // The old grids are destroyed at once rather than at the end of the frame, so
        // ResetPosition below lays out only the new ones.
        CoreUtility.DestroyAllChildrenImmediate(m_BuffParentObj);

        for (int i = 0, count = m_InsBuffIdList.Count; i < count; i++)
        {
            GameObject _gridObj = NGUITools.AddChild(m_BuffParentObj, m_BuffGridObj);
            SkillStatusEntry _statusEntry = RCD.SkillStatusEntry(m_InsBuffIdList[i].id, m_InsBuffIdList[i].level);
            if (_statusEntry != null && null != _gridObj)
            {
                _gridObj.SetActive(true);
                // The hash key becomes the grid's name so that BuffSelectGridClick can parse it
                // back on a click.
                _gridObj.name = m_InsBuffIdList[i].hash_key.ToString();
                // A space of 0 marks a percentage: a value of 15 shows as the description followed
                // by "15%", and any other space shows just "15".
                string _strPercent = _statusEntry.StatusElements[0].space == 0 ? "%" : string.Empty;
                UIControlUtil.SetLabelText(_gridObj, "Name", _statusEntry.BuffDesName + _statusEntry.StatusElements[0].value.ToString() + _strPercent);
                IconSource _iconSource = RCD.IconSouce((uint)_statusEntry.IconID);
                if (_iconSource != null)
                {
                    UIControlUtil.SetSprite(_gridObj, "Icon", _iconSource.Imageset, _iconSource.Image);
                }
            }
        }
        ResetPosition(m_BuffParentObj);

        //设置双人副本当前BUFF状态
        uint _playerBuff0 = SkillStatusUtil.GatherElementValueInStatusList(m_PlayerBuffList, SkillStatusElementEnum.SkillStatusElement_0005);
        uint _playerBuff1 = SkillStatusUtil.GatherElementValueInStatusList(m_PlayerBuffList, SkillStatusElementEnum.SkillStatusElement_0029);
        SkillStatusEntry _entry = RCD.SkillStatusEntry(m_InsBuffIdList[0].id, m_InsBuffIdList[0].level);
        string _percent = _entry.StatusElements[0].space == 0 ? "%" : string.Empty;
        UIControlUtil.SetLabelText(gameObject, "CurBuff_0", _entry.BuffDesName + _playerBuff0.ToString() + _percent);
        _entry = RCD.SkillStatusEntry(m_InsBuffIdList[1].id, m_InsBuffIdList[1].level);
        _percent = _entry.StatusElements[0].space == 0 ? "%" : string.Empty;
        UIControlUtil.SetLabelText(gameObject, "CurBuff_1", _entry.BuffDesName + _playerBuff1.ToString() + _percent);

        //设置倒计时
        m_CountDownTime = 10f;
        // Removing the timer before adding it stops repeated calls from registering the tick
        // twice.
        UtilGlobalTimer._RemoveTimer(OnTimerBuffCountDown);
        UtilGlobalTimer._AddTimer(0.2f, OnTimerBuffCountDown, false);
    }

    void CloseBuffChoosePanel()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_BuffParentObj);
    }

    public void ChangeInstanceId(uint id)
    {
        // The id is cut to 16 bits, so 70000 becomes 4464. If no entry is found, the previous
        // candidate list stays in place.
        m_CurInsId = (ushort)id;

        InstanceEntry _insEntry = RCD.InstanceEntry(m_CurInsId);
        if (_insEntry != null)
        {
            m_InsBuffIdList = _insEntry.SelectBuff;
        }
    }

    public void BuffSelectGridClick(GameObject obj)
    {
        uint _buffId = 0;
        try
        {
            // The name is the hash key written by ToChooseBuff. A name that does not parse as a
            // number ends the click with nothing sent.
            _buffId = uint.Parse(obj.name);
        }
        catch (Exception)
        { return; }
        // A key that is not among the current candidates sends nothing.
        if (!m_InsBuffIdList.Contains(new HashKey(_buffId)))
        { return; }

        SelectInstBuffAddClientCmd	_cmd = new SelectInstBuffAddClientCmd();
        for (int i = 0, count = m_InsBuffIdList.Count; i < count; i++)
        { 
            if(m_InsBuffIdList[i].hash_key == _buffId)
            {
                // The server receives the buff's position in the candidate list, not its key: with
                // keys [a, b], clicking b sends 1.
                _cmd.select_idx = (byte)i;
                // Recording the key makes the next ToChooseBuff count it in the current totals.
                m_PlayerBuffList.Add(m_InsBuffIdList[i].hash_key);
                break;
            }
        }

        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SELECT_INST_BUFF_ADD_CLIENT_C, _cmd);

        gameObject.SetActive(false);
    }

    void OnTimerBuffCountDown()
    {
        // Taking 0.2 per tick from 10 runs about 50 ticks before the value drops below zero, at
        // which point the timer removes itself and every child panel closes.
        m_CountDownTime -= 0.2f;
        if(m_CountDownTime < 0)
        {
            UtilGlobalTimer._RemoveTimer(OnTimerBuffCountDown);
            MulInstancePanel.Me.CloseAllChildPanel();
            return;
        }

        // The label shows whole seconds rounded to nearest, so 9.6 shows as 10 and 9.4 as 9.
        string _countDownText = InstanceResultPanel.TimeSecondToChinese((uint)(Mathf.RoundToInt(m_CountDownTime)));
        UIControlUtil.SetLabelText(gameObject, "TimeNum", _countDownText);
        
    }

    public void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj)
        { return; }

        // The table is laid out first. Then the scroll view found above it resets, so its offset
        // fits the new content.
        UITable _table = tableObj.GetComponent<UITable>();
        if (_table)
        {
            _table.Reposition();

            UIScrollView _scrollView = tableObj.GetComponentInParent<UIScrollView>();
            if (_scrollView)
            {
                _scrollView.ResetPosition();
            }
        }
    }

    private ushort m_CurInsId = 0;
    private float m_CountDownTime = 0;

    /// <summary>
    /// Holds the candidate buffs of the current instance, and may be the instance entry's own list.
    /// </summary>
    private List<HashKey> m_InsBuffIdList = new List<HashKey>();

    /// <summary>
    /// Holds the hash keys of buffs picked since the last OnEnterOtherInstance.
    /// </summary>
    private List<uint> m_PlayerBuffList = new List<uint>();

    /// <summary>
    /// Template that is cloned under m_BuffParentObj once per candidate.
    /// </summary>
    private GameObject m_BuffGridObj;
    private GameObject m_BuffParentObj;
}
