/*
 * Shows the details of one YuanZheng level (award slots, map text, monster icons and boss name)
 * and sends the request to start that level. SetInfo stores the level in NowLvl and rebuilds the
 * display from the trial manager's award and monster data. The ChuZheng button later checks that
 * same NowLvl against the player's saved progress and level before sending command 977. The close
 * button only deactivates the object, so its state, including NowLvl, remains when it is shown
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcActivityYuanZhengLvlDetailUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private GameObject m_chuZhengButton;

    [SerializeField]
    private UILabel m_bossName;

    [SerializeField]
    private UILabel m_mapInfo;

    [SerializeField]
    private UILabel m_needLvl;

    [SerializeField]
    private UILabel m_schedule;

    [SerializeField]
    private GameObject m_enemyParent;

    [SerializeField]
    private GameObject m_awardParent;

    [SerializeField]
    private GameObject m_awardSlot;

    /// <summary>
    /// SetInfo indexes entries 0 to 3, so the serialized array needs at least four elements; entry
    /// 3 holds the boss.
    /// </summary>
    [SerializeField]
    private UISprite[] m_monsterIcons = new UISprite[4];

    void Start() {
        InitButtons();
    }

    void Update() {
    }


    void InitButtons() {

        if (m_closeButton != null) {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
        if (m_chuZhengButton != null) {
            UIEventListener.Get(m_chuZhengButton).onClick = TriggerChuZhengButton;
        }
    }

    void TriggerCloseButton(GameObject go) {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks run in this order: the level is within 0..14, it matches the player's saved YuanZheng
    /// level, award data exists, and the player's level is at least m_iMinLvl. The first failure
    /// shows its message and nothing is sent.
    /// </summary>
    void TriggerChuZhengButton(GameObject go) {
        if (NowLvl <0 || NowLvl >= 15) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }

        if (NowLvl != CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl)) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_YZ_LVL);
            return;
        }
        stYuanZhengAward awardData = CGameWorld.GetTrialManager().GetYuanZhengAward(NowLvl);
        if (awardData == null) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Fail);
            return;
        }

        if (CGameWorld.MainRole().GetLevel() < awardData.m_iMinLvl) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null) {
            CG_CmdPacket cmd = net.BeginWrite();
            if (cmd != null) {
                cmd.WriteShort(977);
                cmd.WriteByte((sbyte)Net_GM_Cmd.GM_OPERATOR_BEGIN_TIME);
                cmd.WriteByte((sbyte)NowLvl);

                // The wait screen starts only if Send reports success.
                if (net.Send(cmd)) {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeYuanZhengBegin, null);
                }
            }
        }
    }

    private string BossName {
        set {
            if (m_bossName != null) {
                m_bossName.text = value;
            }
        }
    }

    private string MapInfo {
        set {
            if (m_mapInfo != null) {
                m_mapInfo.text = value;
            }
        }
    }

    private string NeedLvl {
        set {
            if (m_needLvl != null) {
                m_needLvl.text = value;
            }
        }
    }

    private string LvlSchedule {
        set {
            if (m_schedule != null) {
                m_schedule.text = value;
            }
        }
    }

    /// <summary>
    /// Set by SetInfo; it stays at its previous value, initially 0, when SetInfo returns early
    /// because award references are missing.
    /// </summary>
    private int NowLvl { get; set; }

    public void SetInfo(int iLvl) {
        // Returning here skips the whole update, including NowLvl and the monster display.
        if (m_awardParent == null || m_awardSlot == null) {
            return;
        }

        NowLvl = iLvl;

        stYuanZhengAward awardData = CGameWorld.GetTrialManager().GetYuanZhengAward(iLvl);
        int[] awardTypes = new int[5];
        int[] awardNums = new int[5];
        int awardNum = 0;
        if (awardData != null) {
            awardTypes = awardData.m_iAwardType;
            awardNums = awardData.m_iAwardValue;
            awardNum = awardData.m_iAwardNum;
            int myLvl = CGameWorld.MainRole().GetLevel();
            if (myLvl >= awardData.m_iMinLvl) {
                NeedLvl = string.Format(Language.Get("FormatNeedLvl"), awardData.m_iMinLvl);
            } else {
                NeedLvl = string.Format(Language.Get("FormatNeedLvl"), awardData.m_iMinLvl);
            }

        }

        CUtil.DeleteAllChildren(m_awardParent);
        GameObject go = null;
        IcSlot slot = null;
        // Slots are 100 units apart and centred on x = 200. For three awards startPos is 100,
        // giving 100, 200 and 300. Entries with type 0 or a non-positive amount are skipped but
        // keep their position, which leaves a gap.
        int startPos = -awardNum * 50 + 250;
        for (int i = 0; i < awardNum; i++) {
            if (awardTypes[i] != 0 && awardNums[i] > 0) {
                go = CUtil.AddChild(m_awardParent, m_awardSlot);
                go.transform.localPosition = new Vector3(startPos + i * 100, 0, 0);
                slot = go.GetComponent<IcSlot>();
                if (slot != null) {
                    slot.SetAwardSlot((EAwardType)awardTypes[i], awardNums[i]);
                    slot.IsEnable = false;
                }
            }
        }

        // Collects each distinct monster type id across all clusters of the wave, in the order
        // first seen.
        List<int> monsterIds = new List<int>();
        stYuanZhengMonster monsterData = CGameWorld.GetTrialManager().GetYuanZhengMonsters(iLvl);
        if (monsterData != null) {
            stMonsterWave wave = monsterData.m_Monster;

            int mapId = monsterData.m_iMapId;
            IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
            if (mapSetting != null) {
                MapInfo = mapSetting.mapDesc;
            }

            for (int i = 0; i < wave.clusters.Length; i++) {
                stMonsterCluster cluster = wave.clusters[i];
                for (int j = 0; j < cluster.datas.Length; j++) {
                    stMonsterData cData = cluster.datas[j];

                    if (!monsterIds.Contains(cData.typeId)) {
                        monsterIds.Add(cData.typeId);
                    }
                }
            }
        }

        // Slot 3 gets the boss, or the last boss found if there are several. Other monsters fill
        // slots 2, 1 and 0 in that order, and any beyond three are dropped.
        int[] ids = new int[4];
        int bossId = 0;
        int pos = 2;
        for (int i = 0; i < monsterIds.Count; i++) {
            if (IsMonsterBoss(monsterIds[i])) {
                ids[3] = monsterIds[i];
                bossId = monsterIds[i];
            } else {
                if (pos > -1) {
                    ids[pos] = monsterIds[i];
                    pos--;
                }
            }
        }
        // Working from right to left, each empty slot copies its right neighbour. Example: one
        // regular monster A and a boss B give [0,0,A,B], which becomes [A,A,A,B].
        for (int i = 3; i >= 0; i--) {
            if (ids[i] == 0 && i < 3) {
                ids[i] = ids[i + 1];
            }
        }
        IcRoleInfo roleInfo;
        for (int i=0;i<4;i++) {
            roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(ids[i]);
            if (roleInfo != null && m_monsterIcons[i]!=null) {
                m_monsterIcons[i].spriteName = roleInfo.IconSprite;
            }
        }

        roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(bossId);
        if (roleInfo != null) {
            BossName = roleInfo.GetName();
        }



        // Progress shows the zero-based level plus one, out of 15, the same bound
        // TriggerChuZhengButton checks.
        LvlSchedule = string.Format(Language.Get("FormatJinDu"), iLvl + 1, 15);
    }


    bool IsMonsterBoss(int typeId) {

        IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
        if (info != null) {
            if (info.GetPlayerType() == ERoleType.EROLE_BOSS) {
                return true;
            }
        }
        return false;
    }


}
