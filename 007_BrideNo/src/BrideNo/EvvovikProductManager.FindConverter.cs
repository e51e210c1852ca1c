/*
 * Probes a fixed set of Windows registry keys left by several converter components and totals the
 * hits reported for them. The one method passes a hive abbreviation and a subkey path, together
 * with the caller's product code and result list, to FindEvvovikRegkey, one call after another,
 * and adds each return value to a running count. The calls fall into five labelled groups, and
 * each group opens with a DoProgress message. The list is shared by reference across all calls, so
 * entries added by one call are already in the list when the next call runs. The count is
 * returned; the filled list is the method's other output.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace BrideNo
{
	/// <summary>
	/// Class manages the scavenging the installed files in the OS.
	/// </summary>
	public partial class EvvovikProductManager
	{
		/// <summary>
		/// Looks up a fixed list of registry paths for the converter components. It returns the sum
		/// of what each FindEvvovikRegkey call returns. productcode and the list go unchanged to
		/// every call, so that method decides what counts as a hit and what is added to the list.
		/// </summary>
		private int FindConverter(string productcode, ref List<EvvovikProductManager.EvvovikItem> myEvvovikItemList)
		{
			// Starts at zero and only grows by each call's return value, so the method returns 0
			// when every lookup returns 0.
			int iFoundCounter = 0;
			// DoProgress gets 0 as its first argument at each of the five calls in this method;
			// only the message text differs, naming the group of lookups about to run.
			this.DoProgress(0, "Find Converter TypeLib entries");
			// The first group probes two TypeLib GUIDs and one Interface GUID, each in several
			// places. On Windows HKCR is a merged view that includes HKLM\SOFTWARE\Classes, so one
			// stored key can be reached by more than one of these calls. Whether it then counts
			// more than once is decided by FindEvvovikRegkey.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "TypeLib\\{5D605844-297F-4847-BB1E-5D69ACAFEDF1}", ref myEvvovikItemList);
			// Wow6432Node is where 64-bit Windows keeps the 32-bit registry view, so this call
			// covers a registration written through that view.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\TypeLib\\{5D605844-297F-4847-BB1E-5D69ACAFEDF1}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\TypeLib\\{5D605844-297F-4847-BB1E-5D69ACAFEDF1}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\TypeLib\\{5D605844-297F-4847-BB1E-5D69ACAFEDF1}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "Interface\\{E3EABC71-B52C-43CE-A735-B930DF1081D0}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\Interface\\{E3EABC71-B52C-43CE-A735-B930DF1081D0}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Interface\\{E3EABC71-B52C-43CE-A735-B930DF1081D0}", ref myEvvovikItemList);
			// For the Interface GUID both orderings, Classes\Wow6432Node here and
			// Wow6432Node\Classes on the next line, are separate lookups. The TypeLib GUIDs use
			// only the Wow6432Node\Classes ordering.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\Interface\\{E3EABC71-B52C-43CE-A735-B930DF1081D0}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\Interface\\{E3EABC71-B52C-43CE-A735-B930DF1081D0}", ref myEvvovikItemList);
			// The second TypeLib GUID is tried in the same four places as the first: HKCR,
			// HKCR\Wow6432Node, HKLM\SOFTWARE\Classes and HKLM\SOFTWARE\Wow6432Node\Classes.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "TypeLib\\{D6D48555-3C70-4521-AAA8-8E3A7960C2E8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\TypeLib\\{D6D48555-3C70-4521-AAA8-8E3A7960C2E8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\TypeLib\\{D6D48555-3C70-4521-AAA8-8E3A7960C2E8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\TypeLib\\{D6D48555-3C70-4521-AAA8-8E3A7960C2E8}", ref myEvvovikItemList);
			// The second group runs in this order: five CLSIDs under HKCR, then ProgIDs under
			// HKCR, a per-user key, the same five CLSIDs under HKLM, AppID keys and finally the
			// ProgIDs again under HKLM.
			this.DoProgress(0, "Find SiRSTConvSrv entries");
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{C394EA18-8301-4A58-8E15-DC408D52E301}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{D3FB8422-0EF1-4E54-9C86-F9EA77F4ECE8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{D7D30168-5E26-409F-AAC4-7304FF0330C8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{DBB350C0-FD88-4E02-91C3-82CF287D73B1}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{E95F5965-BA34-4157-8E16-657AC4BFCFFA}", ref myEvvovikItemList);
			// ProgIDs come in pairs, the bare name and the same name with a ".1" suffix, matching
			// COM's version-independent and versioned ProgID keys. They are separate registry
			// keys, so each needs its own call.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Nova_Converter.DXDNovaToDXDNovaConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Nova_Converter.DXDNovaToDXDNovaConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDSTLXToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDSTLXToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDNovaToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDNovaToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDConnectToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDConnectToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDAppToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDAppToDXDConverter.1", ref myEvvovikItemList);
			// HKCU reads only the hive of the user running this process, so settings stored under
			// other accounts are not reached by this call.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCU", "Software\\Evvovik Dental Systems\\CADCAM\\DXD_Nova_To_DXD_Nova_Converter", ref myEvvovikItemList);
			// These are the same five CLSIDs as at the start of this group, now under
			// HKLM\SOFTWARE\Classes. No Wow6432Node variant is tried for them.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{C394EA18-8301-4A58-8E15-DC408D52E301}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{D3FB8422-0EF1-4E54-9C86-F9EA77F4ECE8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{D7D30168-5E26-409F-AAC4-7304FF0330C8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{DBB350C0-FD88-4E02-91C3-82CF287D73B1}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{E95F5965-BA34-4157-8E16-657AC4BFCFFA}", ref myEvvovikItemList);
			// The AppID is looked up in both its GUID form and its executable-name form, under
			// both Wow6432Node orderings, before the HKLM ProgIDs.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\AppID\\DXD_Nova_To_DXD_Converter.EXE", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\AppID\\DXD_Nova_To_DXD_Converter.EXE", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Nova_Converter.DXDNovaToDXDNovaConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Nova_Converter.DXDNovaToDXDNovaConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDSTLXToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDSTLXToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDNovaToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDNovaToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDConnectToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDConnectToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDAppToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDAppToDXDConverter.1", ref myEvvovikItemList);
			// The last lookup of this group is the AppID GUID under the plain Classes path,
			// without Wow6432Node.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			// The third group follows the same pattern. It runs AppIDs under HKCR, three CLSIDs,
			// eight ProgIDs (four names, each bare and with ".1") and a per-user key. It then runs
			// the AppIDs in three HKLM forms, the CLSIDs and the ProgIDs under
			// HKLM\SOFTWARE\Classes.
			this.DoProgress(0, "Find DXD_CEREC_Inlab_Converter entries");
			// Both AppID forms are tried first in plain HKCR and then under HKCR\Wow6432Node, the
			// executable name before the GUID each time.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "AppID\\DXD_CEREC_Inlab_Converter.EXE", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\AppID\\DXD_CEREC_Inlab_Converter.EXE", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{50F98468-C23F-4AC1-A1CB-774DAA0B1179}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{9DBF3C99-734B-40CA-AC2D-1D9BDA95DD0A}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{A76AD6C3-650F-4E0C-8EAE-857873E31FF7}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDCERECInl", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDCERECInl.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDCERECInlab", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDCERECInlab.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDConnectToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDConnectToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDSTLXToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_CEREC_Inlab_Converter.DXDSTLXToDXDConverter.1", ref myEvvovikItemList);
			// As with the earlier HKCU call, only the current user's hive is read. This is the
			// only path in the group outside the Classes keys.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCU", "Software\\Evvovik Dental Systems\\CADCAM\\DXD_CEREC_Inlab_Converter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\AppID\\DXD_CEREC_Inlab_Converter.EXE", ref myEvvovikItemList);
			// The HKLM AppID GUID keys on this line and on the two Wow6432Node GUID lines below
			// were also looked up in the previous group. Each call adds its own return value, so
			// the total counts calls that report a hit, not distinct keys, unless
			// FindEvvovikRegkey itself skips entries already in the list.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\AppID\\DXD_CEREC_Inlab_Converter.EXE", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\AppID\\DXD_CEREC_Inlab_Converter.EXE", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\AppID\\{DBBA8254-1357-4565-B056-C821613329B9}", ref myEvvovikItemList);
			// In this group the CLSIDs are checked under HKLM only in the plain Classes path, not
			// under Wow6432Node.
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{50F98468-C23F-4AC1-A1CB-774DAA0B1179}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{9DBF3C99-734B-40CA-AC2D-1D9BDA95DD0A}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{A76AD6C3-650F-4E0C-8EAE-857873E31FF7}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDCERECInl", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDCERECInl.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDCERECInlab", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDCERECInlab.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDConnectToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDConnectToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDSTLXToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_CEREC_Inlab_Converter.DXDSTLXToDXDConverter.1", ref myEvvovikItemList);
			// The fourth group has a single ProgID pair, looked up under HKCR and under
			// HKLM\SOFTWARE\Classes, with no CLSID or AppID keys.
			this.DoProgress(0, "Find DXD_Nova_To_DXD_Converter entries");
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDAppNovaToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.DXDAppNovaToDXDConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDAppNovaToDXDConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.DXDAppNovaToDXDConverter.1", ref myEvvovikItemList);
			// The fifth group looks up a ProgID pair in both hives and then one CLSID in both. No
			// Wow6432Node path is tried here.
			this.DoProgress(0, "Find SiAppConverter entries");
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.SiAppConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "DXD_Nova_To_DXD_Converter.SiAppConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.SiAppConverter", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\DXD_Nova_To_DXD_Converter.SiAppConverter.1", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{CCCB0A12-6124-41D9-A8F9-54D8DFC80AF8}", ref myEvvovikItemList);
			iFoundCounter += this.FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{CCCB0A12-6124-41D9-A8F9-54D8DFC80AF8}", ref myEvvovikItemList);
			// Only the total is returned. The items reach the caller through the ref list, which
			// is never cleared here, so it also keeps any entries that were in it before this
			// method ran.
			return iFoundCounter;
		}
	}
}
