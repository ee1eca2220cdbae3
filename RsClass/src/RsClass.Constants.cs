/*
 * Shared constants for the class: the direction labels passed to the serial log, the codes for
 * each reading type, the separator written between JSON fields, and the tag list sizes that the
 * inventory handlers use to index their buffer.
 */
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

		/// <summary>
		/// Separates JSON fields written by hand, so every field except the last is followed by a
		/// comma and a CRLF.
		/// </summary>
		private const string COMMA = ",\r\n";

		private const int MAX_NEWSETTING = 15 ;
		/// <summary>
		/// A list response returns at most this many tags. The buffer index wraps at twice this
		/// value.
		/// </summary>
		public	const int g_MAX_TagList = 300 ;
		public	const int g_MAX_TagList_double = g_MAX_TagList*2 ;


	}
}
