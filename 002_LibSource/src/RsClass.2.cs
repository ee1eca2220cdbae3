using System.Collections.Generic;
using System.Text;
using System.IO;				// StringWriter用
using System.Xml.Serialization;

using System.Diagnostics;

namespace MineZa
{
	public partial class RsClass
	{
        // main.c -> "RESULT"
		private const string SER_REQ = "   S->R" ;
		private const string SER_RES = "   S<-R" ;

		private const int READING_TYPE_INV = 13 ;			// 13  main.c  g_InvAccess_reading_type =13-15
		private const int READING_TYPE_READ = 23 ;			// 23  main.c  g_InvAccess_reading_type =23-25
		private const int READING_TYPE_WRITE = 33;			// 33  main.c  g_InvAccess_reading_type =33-35
		private const int READING_TYPE_KILL = 43 ;			// 43  main.c  g_InvAccess_reading_type =43-45
		private const int READING_TYPE_LOCK = 53 ;			// 53  main.c  g_InvAccess_reading_type =53-55

		private const string COMMA = ",\r\n";

		private const int MAX_NEWSETTING = 15 ;
		public	const int g_MAX_TagList = 300 ;
		public	const int g_MAX_TagList_double = g_MAX_TagList*2 ;

		private bool g_LOG_DEBUG;
		private bool g_LOG_INFO;

		public	int g_max_port_num ;

		public	bool g_InvAccess_reading_flg;
		private long g_InvAccess_reading_starttime;
		private long g_InvAccess_reading_endtime;
		private long g_InvAccess_reading_trigger_stoptime; 
		private int g_InvAccess_reading_type;		//	13-15:Inventory, 23-25:Access(Read), 33-35:Access(Write), 43-45:Access(Kill), 53-55:Access(Lock)
		private uint g_InvAccess_readcycle_cnt;
		private int g_InvAccess_stop_ack_flg;
		private uint g_InvAccess_error_cnt;
		private string g_InvAccess_last_error_code;
		private	bool g_InvAccess_skip_set_flg;
		public int g_InvAccess_stop_reason_0n1t2c;		// 0:no stop, 1:by stop timer, 2:by stop count, 3:by trigger

		//  inventory.c
		public int g_TagList_first ;
		public int g_TagList_last ;
		public List<TAGLIST> g_TagList;
		private SETTING g_NowSetting; 
		private StringBuilder g_http_send_sb = new StringBuilder(480);

		private byte[] BytesRecv = new byte[255];
		
		private int[] g_gpi_hystr = {-1,-1,-1};
		public	int g_set_counter ;

		private int Rssi ;
		private int Phase ;
		private int AntId ;

		private int ChanId ;

		//-----------------------------------------------------------
		private byte[][] BytesSend = new byte[][] { 
			new byte[] { 0x01 ,0x00 ,0x0F } ,	//IDX_REQ_CONFIG=0     		read config data:
			new byte[] { 0x01 ,0x00 ,0x02 } ,	//IDX_REQ_BASICSTATUS=1		read basic status:
			new byte[] { 0x01 ,0x00 ,0x04 } ,	//IDX_REQ_ANTENNATABLE=2	read antenna table(8-ch chip):
			new byte[] { 0x01 ,0x00 ,0x05 },	//IDX_REQ_SESSION=3			read session data:
			new byte[] { 0x01 ,0x00 ,0x06 },	//IDX_REQ_FREQUENCYPOWER=4	read output frequency, power:
			new byte[] { 0x00 ,0x00 ,0x00 },	//IDX_REQ_TRACKCODE=5		read tag track code:
			new byte[] { 0x88 ,0x11 ,0x22 ,0x33 },	//COMMANDINDX_SET_ALLZONE=6			     command start idx:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x01 ,0x80 },	//COMMANDIDX_SET_ANTENNA=7				set antenna port:
			new byte[] { 0x89 ,0x00 ,0x00 ,0x00 ,0x00 },		//COMMANDIDX_SET_ANTENNACONTROL=8		set antenna control mode:Device Will Attempt To Switch Antennas
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x01 ,0x70 },	//COMMANDIDX_SET_ANTENNADWELL=9			set antenna dwell time:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x08 ,0x01 },	//COMMANDIDX_SET_ANTENNAMUX=10			set op target mode:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x08 ,0x03 },	//COMMANDIDX_SET_OPMODE=11				set op target mode:Hybrid S0 S1 target A then B
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x06 ,0x06 },	//COMMANDIDX_SET_Q=12					set op target q:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x04 ,0xE2 },	//COMMANDIDX_SET_SESSION=13				set op session:
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x71 ,0x00 ,0x00 ,0x00 ,0x18 },//COMMANDIDX_SET_FREE_SCAN_FREQUENCYTABLE=14 set op free scan frequency table:
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x61 ,0x00 ,0x00 },//COMMANDIDX_SET_AFAMTESTFREQUENCIES=15	set char frequency table:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x03 ,0x67 },	//COMMANDIDX_SET_TARGET=16				set op target:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x03 ,0x68 },	//COMMANDIDX_SET_SELECTEDTARGET=17		set op target:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x03 ,0x69 },	//COMMANDIDX_SET_SELECTIONTYPE=18		set op target:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x03 ,0x72 },	//COMMANDIDX_SET_TARGETLOGIC=19			set op target:
			new byte[] { 0x81 ,0x00 ,0x12 ,0x05 ,0x06 ,0x07 },	//COMMANDIDX_SET_WINDOWSIZE=20			set op target:
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x0E ,0x40 ,0x00 ,0x0A ,0x06 },//COMMANDIDX_SET_MEMSELECT=21		write memory EPC select(highest priority)
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x0E ,0x50 ,0x00 ,0x07 ,0x00 },//COMMANDIDX_SET_MEMSELECT_TID=22	write memory TID select
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x0E ,0x61 ,0x00 ,0x06 ,0x00 },//COMMANDIDX_SET_MEMSELECT_USER=23	write memory USER select
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x0E ,0x80 ,0x00 ,0x05 ,0x00 },//COMMANDIDX_SET_MEMSELECT_OFFSET=24	write memory USER select
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x73 ,0x00 ,0x04 ,0x10 ,0x00 ,0x02 ,0x00 },//COMMANDIDX_SET_EXTENDED_DATA_ACCESS_MODE=25	= 0C 00 12 05 73 00 04 10 00 02 00
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x06 ,0x08 },	//COMMANDIDX_SET_RANGE=26				set op target:
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x07 ,0x03 ,0x00 },	//COMMANDIDX_GPI_INTERVAL1=27            set gpi hysteresis 1:
			new byte[] { 0xC1 ,0x00 ,0x12 ,0x05 ,0x07 ,0x03 ,0x01 },	//COMMANDIDX_GPI_INTERVAL2=28            set gpi hysteresis 2:
		};


	}
}
