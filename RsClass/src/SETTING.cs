/*
 * Holds the reader's current configuration as public fields, grouped by the getconfig URL that
 * reports them, plus a record type for one tag list entry. Per-antenna arrays have six slots and
 * per-filter arrays three, indexed by number minus one. String fields start empty rather than
 * null, so length and regex checks work before anything is set.
 */
using System;

namespace MineZa
{
    // 現在の設定値 (g_NowSetting)
    public class SETTING
    {
        // 005getconfig
        public int session;
        public int population;
        public int channelindex;
        public int modeindex;
        public int auto_dwelltime;

        // 007getconfig (アンテナ1～6)
        public int[] antstat = new int[6];
        public int[] powerlevel = new int[6];
        public int[] dwelltime = new int[6];
        public int[] sensibility = new int[6];
        public int[] psavestatus = new int[6];
        public long[] psavelastreadtime = new long[6];
        public int[] psavereadcnt = new int[6];

        // 009getconfig (フィルタ1～3)
        public int[] filterstatus = new int[3];
        /// <summary>
        /// SetCommonFilter accepts filterstatus 0 to 2, f_memorybank 0 to 3 and f_start_bit 0 to
        /// 255. It also accepts an even-length upper-case hex mask of up to 64 characters and
        /// f_masklen_bit of up to four bits per mask character, at most 255.
        /// </summary>
        public int[] f_memorybank = new int[3];
        public int[] f_start_bit = new int[3];
        public string[] f_mask = new string[] { "", "", "" };
        public int[] f_masklen_bit = new int[3];

        // 011getconfig
        public int get_id_flg;
        public int get_rssi_flg;
        public int get_phase_flg;
        public int get_antid_flg;
        public int get_chanid_flg;
        public int get_seentime_flg;
        public int stop_timer;
        public int stop_counter;
        /// <summary>
        /// A percentage added to each dwell time when MaxSleepCnt sizes its wait.
        /// </summary>
        public int sleep_rate;
        public int psave_timer;
        public int trigger;
        public int trigger_action;
        public int trigger_stop_delay;

        // 021getconfig
        public int r_memorybank;
        public int r_start_word;
        public int r_readlen_word;
        /// <summary>
        /// Passwords are kept as uint and go through replace_password in getconfig replies.
        /// </summary>
        public uint r_access_password;

        // 031getconfig
        public int w_memorybank;
        public int w_start_word;
        public string w_writedata = "";
        public int w_writelen_word;
        public uint w_access_password;

        // 041getconfig
        public uint k_access_password;
        public uint k_kill_password;

        // 051getconfig
        public uint l_access_password;
        public string l_memory_kill = "";
        public string l_memory_access = "";
        public string l_memory_epc = "";
        public string l_memory_tid = "";
        public string l_memory_user = "";
    }

    // タグリスト (g_TagList)
    public class TAGLIST
    {
        public int id;
        public string Epc;
        public int Rssi;
        public int Phase;
        public int AntId;
        public int ChanId;
        public long SeenTime;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string AccessData = "";
    }
}
