/*
 * Wraps the CodeMeter API to find boxes holding entries for a firm code, read those entries into
 * ProductItem values, check the box firmware version and write remote license updates. Each
 * constructor opens a CodeMeter access handle that the box queries use, and the finalizer releases
 * the handle stored at collection time. getBoxes returns new instances that carry a box's info in
 * CodeMeterBoxInfo and the firm code that matched it. CheckDongleFAC and FillDongleInformations
 * then pass that box info to their content queries, and both recompute IsLocked.
 * FillDongleInformations publishes its results through FirmCodeItems.
 */
using System;
using CodeMeter;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace NASDongle
{
    public class SiCASDongle
    {
        /// <summary>
        /// Stored Evvovik FirmCode, which is used to look up the box contents.
        /// </summary>
        private uint EvvovikFirmCode;

        /// <summary>
        /// Holds a collection of all ProductItems, which where found on
        /// the dongle box with the mask, the serialnumber and the FirmCode.
        /// </summary>
        private FirmCodeItem FirmCodeIt;
        /// <summary>
        /// Public copy of FirmCodeIt, assigned at the end of FillDongleInformations. FirmCodeItem
        /// is a struct, so FirmCode and Text are copied, but the Products list is a reference
        /// shared with FirmCodeIt until a refresh gives FirmCodeIt a new list.
        /// </summary>
        private FirmCodeItem firmCodeItems;
        public FirmCodeItem FirmCodeItems { get { return firmCodeItems; } set { firmCodeItems = value; } }

        /// <summary>
        /// CodeMeterAccess is the access request used by the constructors and getFileBuffer. The
        /// BoxMask and Serialnumber properties read and write its BoxInfo.
        /// </summary>
        private Api CodeMeterApi = new Api();
        private CmAccess CodeMeterAccess = new CmAccess();
        /// <summary>
        /// The initial handle is replaced in both constructors by the result of CmAccess.
        /// </summary>
        private HCMSysEntry CodeMeterHCMSysEntry = new HCMSysEntry();

        private bool isLocked;

        /// <summary>
        /// Storage for BoxInformation Mask of the accessed CodeMeter box
        /// </summary>
        public ushort BoxMask
        {
            // Writes into the stored access request only. Setting it after construction does not
            // change the handle already opened.
            get { return CodeMeterAccess.BoxInfo.BoxMask; }
            set { CodeMeterAccess.BoxInfo.BoxMask = value; }
        }

        /// <summary>
        /// Storage for BoxInformation SerialNumber of the accessed CodeMeter box
        /// </summary>
        public uint Serialnumber
        {
            get { return CodeMeterAccess.BoxInfo.SerialNumber; }
            set { CodeMeterAccess.BoxInfo.SerialNumber = value; }
        }

        /// <summary>
        /// Lock-Status of the box, set if an entry has a firm access counter of zero.
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        /// <summary>
        /// Separate from CodeMeterAccess.BoxInfo. This is the box passed to the content queries in
        /// CheckDongleFAC and FillDongleInformations, so it must be set before those are called, as
        /// getBoxes does for the instances it returns.
        /// </summary>
        private CmBoxInfo codeMeterBoxInfo;
        /// <summary>
        /// Holds the BoxInformations from a queried Box-Entry
        /// </summary>
        public CmBoxInfo CodeMeterBoxInfo
        {
            get { return codeMeterBoxInfo; }
            set { codeMeterBoxInfo = value; }
        }

        /// <summary>
        /// CTOR of class SiCASDongle
        /// </summary>
        public SiCASDongle(UInt16 DongleBoxMask, UInt32 DongleSerial)
        {
            // Mask and serial are written into the request before CmAccess, so the handle opened
            // below is requested with them.
            BoxMask = DongleBoxMask;
            Serialnumber = DongleSerial;

            CodeMeterHCMSysEntry = CodeMeterApi.CmAccess(0, CodeMeterAccess);
        }

        /// <summary>
        /// CTOR of Box-Class, it sets the FirmCode member, which is needed to decrypt
        /// the dongle informations.
        /// </summary>
        /// <param name="_evvovikFirmCode">Evvovik FirmCode of the application.</param>
        public SiCASDongle(UInt32 _evvovikFirmCode)
        {
            // The firm code is stored before the handle is opened. Mask and serial stay at the
            // request's defaults unless set later.
            EvvovikFirmCode = _evvovikFirmCode;
            CodeMeterHCMSysEntry = CodeMeterApi.CmAccess(0, CodeMeterAccess);
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~SiCASDongle()
        {
            // Runs only when the garbage collector finalizes the object, so the handle can stay
            // open well after the last use.
            CodeMeterApi.CmRelease(CodeMeterHCMSysEntry);
        }

        /// <summary>
        /// This Method tryed to get all Dongle Boxes in the FirmCode environment by searching all 
        /// available slots from the connected CodeMeter Boxes.
        /// </summary>
        /// <returns>The found dongles, if no Box was found, an empty list is returned</returns>
        public List<SiCASDongle> getBoxes(bool isAllLicenseTest, UInt32 TestFirmCode)
        {
            List<SiCASDongle> results = new List<SiCASDongle>();
            // The API result replaces this array, so the loop length is the number of boxes
            // CmGetBoxes returned.
            CmBoxInfo[] boxInfos = new CmBoxInfo[100];
            boxInfos = CodeMeterApi.CmGetBoxes(CodeMeterHCMSysEntry, CmGetBoxesOption.CMGB_BY_FIRM_CODE);

            // A null or empty box list skips the loop and yields an empty result list.
            if (null != boxInfos)
            {
                if (0 != boxInfos.Length)
                {
                    for (int slot = 0; slot < boxInfos.Length; slot++)
                    {
                        // Slots with serial number 0 are skipped without querying their contents.
                        if (0 != boxInfos[slot].SerialNumber)
                        {
                            // The box is tried first with this instance's own firm code. A
                            // non-empty result binds the new instance to that code.
                            CmBoxEntry[] contents = CodeMeterApi.CmGetBoxContents(CodeMeterHCMSysEntry,
                                                            CmGetBoxContentsOption.CMGC_BY_FIRM_CODE | CmGetBoxContentsOption.CMGC_INTERNAL_USE6,
                                                            EvvovikFirmCode,
                                                            boxInfos[slot]);
                            if (contents.Length > 0)
                            {
                                // The initializer runs after the new instance's constructor has
                                // already opened its handle. Mask and serial therefore only update
                                // the stored request, while CodeMeterBoxInfo supplies the box for
                                // later queries.
                                results.Add(new SiCASDongle(EvvovikFirmCode)
                                            {
                                                BoxMask = boxInfos[slot].BoxMask,
                                                Serialnumber = boxInfos[slot].SerialNumber,
                                                CodeMeterBoxInfo = boxInfos[slot]
                                            });
                            }
                            else
                            {
                                // The fallback to TestFirmCode is used only when the own firm code
                                // found nothing and isAllLicenseTest is true. For example, a box
                                // with entries under both codes is returned once, bound to the own
                                // code. A box with entries only under TestFirmCode is returned
                                // bound to TestFirmCode. A box with neither is omitted.
                                if (isAllLicenseTest)
                                {
                                    contents = CodeMeterApi.CmGetBoxContents(CodeMeterHCMSysEntry,
                                                            CmGetBoxContentsOption.CMGC_BY_FIRM_CODE | CmGetBoxContentsOption.CMGC_INTERNAL_USE6,
                                                            TestFirmCode,
                                                            boxInfos[slot]);
                                    if (contents.Length > 0)
                                    {
                                        results.Add(new SiCASDongle(TestFirmCode)
                                        {
                                            BoxMask = boxInfos[slot].BoxMask,
                                            Serialnumber = boxInfos[slot].SerialNumber,
                                            CodeMeterBoxInfo = boxInfos[slot]
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// This Method looks up all dongle entries of the FirmCode and sets IsLocked,
        /// if any entry has a firm access counter of zero.
        /// </summary>
        public void CheckDongleFAC()
        {
            // IsLocked is cleared first, so a lock found by an earlier call does not persist. If
            // the box has no entries for the firm code, it stays false.
            this.IsLocked = false;
            uint tmpFirmCode = this.EvvovikFirmCode;

            // Uses the firm code given at construction and CodeMeterBoxInfo, which must describe
            // the box to inspect.
            CodeMeter.CmBoxEntry2[] BoxEntries = this.CodeMeterApi.CmGetBoxContents2(this.CodeMeterHCMSysEntry,
                                                            CodeMeter.CmGetBoxContentsOption.CMGC_BY_FIRM_CODE | CodeMeter.CmGetBoxContentsOption.CMGC_INTERNAL_USE6,
                                                            tmpFirmCode,
                                                            this.CodeMeterBoxInfo);
            if (BoxEntries.Length > 0)
            {
                for (int i = 0; i < BoxEntries.Length; i++)
                {
                    //we need to access first
                    CmAccess acc = new CmAccess();

                    // A separate access is opened for each entry, with user notification disabled
                    // and the default progress option.
                    acc.Ctrl = CmAccess.Option.CMAC_NO_USER_NOTIFICATION | CmAccess.Option.CMAC_USE_DEFAULT_PROGRESS;

                    //we need the firmcode
                    acc.FirmCode = tmpFirmCode;
                    //and the productcode
                    acc.ProductCode = BoxEntries[i].ProductCode;

                    //and the current box
                    acc.BoxInfo = this.CodeMeterBoxInfo;

                    //now we can access the dust box 
                    HCMSysEntry res = this.CodeMeterApi.CmAccess(0, acc);

                    // Only FirmAccessCounter is examined here. If any entry has a counter of 0,
                    // IsLocked becomes true. For example, counters 5, 0 and 3 give true, and 5 and
                    // 3 give false.
                    ProductItem pi = new ProductItem();
                    pi.ProductCode = (int)BoxEntries[i].ProductCode;
                    pi.FirmAccessCounter = (int)BoxEntries[i].FirmAccessCounter;
                    if (0 == pi.FirmAccessCounter)
                    {
                        this.IsLocked = true;
                    }
                }
            }
        }

        /// <summary>
        /// This Method checks, if the firmware version of the dongle is lower
        /// than the requested version.
        /// </summary>
        /// <param name="checkVersion">Version to compare with.</param>
        /// <returns>true, if the dongle version is lower than checkVersion</returns>
        public bool CheckDongleFirmwareVersion(Version checkVersion)
        {
            // The firmware version is queried through the instance handle, and the result is cast
            // to CmBoxInfo to read its major and minor version.
            CmBoxInfo res = (CmBoxInfo)this.CodeMeterApi.CmGetInfo(
                    this.CodeMeterHCMSysEntry,
                    CmGetInfoOption.CMGI_FIRM_VERSION);

            // A parameterless Version is 0.0. When the query returns null, any checkVersion above
            // 0.0 makes the method return true.
            Version dongleVersion = new Version();
            if (null != res)
            {
                dongleVersion = new Version((int)res.MajorVersion, (int)res.MinorVersion);
            }
            // For example, a dongle reporting 2.1 compared with checkVersion 2.3 gives true, and
            // one reporting 2.3 gives false.
            return (dongleVersion < checkVersion);
        }

        /// <summary>
        /// This method gets all needed informations from the EvvoVik Evvovik-Dongle for the
        /// given firm code and stores them in FirmCodeItems.
        /// </summary>
        /// <param name="FirmCode">Firm code for which the Items should be filled.</param>
        /// <param name="doRefresh">true, if the previously collected items should be discarded.</param>
        public void FillDongleInformations(uint FirmCode, bool doRefresh)
        {
            // IsLocked is cleared so that it reflects only the entries read in this call.
            this.IsLocked = false;

            // On the first call Products is null because FirmCodeIt is a default struct. With
            // doRefresh false on later calls, new items are appended to the existing list, so
            // reading the same firm code twice lists each product twice.
            if (this.FirmCodeIt.Products == null || doRefresh == true)
            {
                FirmCodeIt = new FirmCodeItem();
                FirmCodeIt.Products = new List<ProductItem>();
            }

            // Entries are read for the FirmCode argument, not for the stored EvvovikFirmCode, from
            // the box in CodeMeterBoxInfo.
            CodeMeter.CmBoxEntry2[] BoxEntries = this.CodeMeterApi.CmGetBoxContents2(this.CodeMeterHCMSysEntry,
                                                                CodeMeter.CmGetBoxContentsOption.CMGC_BY_FIRM_CODE | CodeMeter.CmGetBoxContentsOption.CMGC_INTERNAL_USE6,
                                                                FirmCode,
                                                                this.CodeMeterBoxInfo);

            // With no entries, FirmCode and Text keep their previous values, and FirmCodeItems is
            // still assigned at the end.
            if (BoxEntries.Length > 0)
            {
                this.FirmCodeIt.FirmCode = (int)FirmCode;
                // The first entry's firm text is kept as the fallback product text used further
                // down.
                this.FirmCodeIt.Text = BoxEntries[0].FirmItemText;
                for (int i = 0; i < BoxEntries.Length; i++)
                {
                    //we need to access first
                    CmAccess acc = new CmAccess();

                    acc.Ctrl = CmAccess.Option.CMAC_NO_USER_NOTIFICATION | CmAccess.Option.CMAC_USE_DEFAULT_PROGRESS;

                    //we need the firmcode
                    acc.FirmCode = FirmCode;
                    //and the productcode
                    acc.ProductCode = BoxEntries[i].ProductCode;

                    //and the current box
                    acc.BoxInfo = this.CodeMeterBoxInfo;

                    //now we can access the dust box 
                    HCMSysEntry res = this.CodeMeterApi.CmAccess(0, acc);

                    // Entries without this SetPios bit are skipped entirely: they are neither
                    // added to Products nor checked for a zero access counter. For entries that
                    // pass, PIO content is read through that entry's own access handle.
                    if (0 != (BoxEntries[i].SetPios & 0x00000001))
                    {
                        // data from pio
                        CmEntryData[] pdat = (CmEntryData[])this.CodeMeterApi.CmGetInfo(res, CmGetInfoOption.CMGI_PIO_CONTENT);

                        ProductItem pi = new ProductItem();
                        pi.ProductCode = (int)BoxEntries[i].ProductCode;
                        pi.FirmAccessCounter = (int)BoxEntries[i].FirmAccessCounter;
                        if (0 == pi.FirmAccessCounter)
                        {
                            this.IsLocked = true;
                        }

                        // The unit counter is copied only when this SetPios bit is set. Otherwise
                        // it stays 0.
                        if (0 != (BoxEntries[i].SetPios & 0x00000010))
                        {
                            pi.UnitCounter = (int)BoxEntries[i].UnitCounter;
                        }

                        // A usage period is taken only when this SetPios bit is set and the start
                        // time is nonzero.
                        if (0 != (BoxEntries[i].SetPios & 0x00000800)
                            && BoxEntries[i].UsagePeriodStartTime.SecondsSince01_01_2000 != 0)
                        {
                            pi.UsagePeriodLifeTime = (int)BoxEntries[i].UsagePeriodLifeTime;

                            System.DateTime dt = new System.DateTime((int)BoxEntries[i].UsagePeriodStartTime.Year,
                                                        (int)BoxEntries[i].UsagePeriodStartTime.Month,
                                                        (int)BoxEntries[i].UsagePeriodStartTime.Day,
                                                        (int)BoxEntries[i].UsagePeriodStartTime.Hours,
                                                        (int)BoxEntries[i].UsagePeriodStartTime.Minutes,
                                                        (int)BoxEntries[i].UsagePeriodStartTime.Seconds);
                            pi.UsagePeriodStartTime = dt;
                            // The end is the start plus the lifetime in seconds. For example, a
                            // lifetime of 86400 ends one day after the start.
                            pi.UsagePeriodEndTime = pi.UsagePeriodStartTime.AddSeconds(pi.UsagePeriodLifeTime);
                        }
                        else
                        {
                            // DateTime.MinValue marks that no usage period exists, and the
                            // earliest-expiration logic below relies on this.
                            pi.UsagePeriodEndTime = System.DateTime.MinValue;
                        }

                        // Without this bit, ExpirationTime keeps the default DateTime, which
                        // equals DateTime.MinValue.
                        if (0 != (BoxEntries[i].SetPios & 0x00000004))
                        {
                            System.DateTime dt = new System.DateTime((int)BoxEntries[i].ExpirationTime.Year,
                                                        (int)BoxEntries[i].ExpirationTime.Month,
                                                        (int)BoxEntries[i].ExpirationTime.Day,
                                                        (int)BoxEntries[i].ExpirationTime.Hours,
                                                        (int)BoxEntries[i].ExpirationTime.Minutes,
                                                        (int)BoxEntries[i].ExpirationTime.Seconds);
                            pi.ExpirationTime = dt;
                        }
                        // EarliestExpirationTime is the sooner of the expiration time and the
                        // usage period end, with MinValue counting as absent. With only a usage
                        // end, it takes the usage end. With both, it takes whichever is earlier.
                        // With neither, it stays MinValue.
                        pi.EarliestExpirationTime = pi.ExpirationTime;
                        if (pi.UsagePeriodEndTime > System.DateTime.MinValue)
                        {
                            if ((pi.ExpirationTime == System.DateTime.MinValue) || (pi.UsagePeriodEndTime < pi.ExpirationTime))
                            {
                                pi.EarliestExpirationTime = pi.UsagePeriodEndTime;
                            }
                        }

                        // The activation time is set only when this SetPios bit is present.
                        // Otherwise it stays MinValue.
                        if (0 != (BoxEntries[i].SetPios & 0x00000008))
                        {
                            System.DateTime dt = new System.DateTime((int)BoxEntries[i].ActivationTime.Year,
                                                        (int)BoxEntries[i].ActivationTime.Month,
                                                        (int)BoxEntries[i].ActivationTime.Day,
                                                        (int)BoxEntries[i].ActivationTime.Hours,
                                                        (int)BoxEntries[i].ActivationTime.Minutes,
                                                        (int)BoxEntries[i].ActivationTime.Seconds);
                            pi.ActivationTime = dt;
                        }

                        // The item is added in both branches. Only the way Text and
                        // LicenseQuantity are obtained differs.
                        if (pdat != null)
                        {
                            for (int j = 0; j < pdat.Length; j++)
                            {
                                // Each PIO record is dispatched on its semantics. Records of other
                                // kinds are ignored.
                                switch (pdat[j].Ctrl & 0xFFFFFFFF)
                                {
                                    case (int)CmEntryControl.CMEC_SEMANTICS_TEXTCODE:
                                        // The data is decoded as UTF-16 little-endian, and only
                                        // the first DataLen characters of the decoded string are
                                        // kept.
                                        pi.Text = System.Text.Encoding.Unicode.GetString(pdat[j].Data).Substring(0, (int)pdat[j].DataLen);
                                        break;
                                    case (int)CmEntryControl.CMEC_SEMANTICS_ORDERCODE:
                                        // The upper 16 bits of Ctrl hold the entry type, so only
                                        // records of this type supply a license quantity.
                                        if (pdat[j].Ctrl >> 16 == (UInt32)CmPioEntryType.CMEC_TYPE_CMWACTADDLICENSE)
                                        {
                                            // The quantity is read only when the data starts with
                                            // the four characters c, m, n, w and DataLen is 6 or
                                            // 16. Any other record leaves LicenseQuantity at 0.
                                            if (pdat[j].Data[0] == (UInt32)'c'
                                                && pdat[j].Data[1] == (UInt32)'m'
                                                && pdat[j].Data[2] == (UInt32)'n'
                                                && pdat[j].Data[3] == (UInt32)'w'
                                                && (pdat[j].DataLen == 6
                                                    || pdat[j].DataLen == 16)
                                                )
                                            {
                                                // The bytes are combined little-endian. For example,
                                                // Data[4]=0x10 and Data[5]=0x02 give 0x0210 = 528.
                                                Int32 lq = pdat[j].Data[4] + (pdat[j].Data[5] << 8);
                                                if (pdat[j].DataLen == 16)
                                                {
                                                    // For 16-byte records two more bytes are added:
                                                    // Data[6]=0x01 turns 528 into 66064. A Data[7] of
                                                    // 0x80 or more makes the Int32 sum negative.
                                                    lq += (pdat[j].Data[6] << 16) + (pdat[j].Data[7] << 24);
                                                }

                                                pi.LicenseQuantity = lq;
                                            }
                                        }
                                        break;
                                }
                            }
                            // A product without its own text record takes the firm text read from
                            // the first entry.
                            if (string.IsNullOrEmpty(pi.Text))
                            {
                                pi.Text = this.FirmCodeIt.Text;
                            }

                            this.FirmCodeIt.Products.Add(pi);
                        }
                        else
                        {
                            if (pi.Text == null)
                            {
                                // Without PIO data, the text is built from the product code, for
                                // example "ProductCode 12", and the quantity comes from the
                                // entry's LicenseQuantity field.
                                pi.Text = new System.Text.StringBuilder("ProductCode").Append(" ").Append(pi.ProductCode.ToString()).ToString();
                                pi.LicenseQuantity = (int)BoxEntries[i].LicenseQuantity;

                            }
                            this.FirmCodeIt.Products.Add(pi);
                        }
                    }
                }
            }
            // The published copy shares the Products list with FirmCodeIt, as noted at the field.
            FirmCodeItems = FirmCodeIt;
        }

        /// <summary>
        /// This Method tries to activate the Key with a remoteUpdateString, which was generated by the Dongle
        /// 
        /// </summary>
        /// <param name="RemoteUpdateFileBuffer">content of the OPF-File</param>
        /// <returns>true, if the update could be written</returns>
        public bool doActivateKey(string RemoteUpdateFileBuffer)
        {
            HCMSysEntry crit;
            CmAccess2 acs = new CmAccess2();
            bool result = false;

            // The update uses its own access opened with the CMAC_ROC option, not the instance
            // handle. The box fields of the instance are not set on this request.
            acs.Ctrl = CmAccess.Option.CMAC_ROC;

            crit = CodeMeterApi.CmAccess2(0, acs);

            // If the access cannot be opened, nothing is written and the method returns false.
            if (crit != null)
            {
                CmVersion vers = (CmVersion)(CodeMeterApi.CmGetInfo(
                                                        crit,
                                                        CmGetInfoOption.CMGI_VERSION));

                // The update path depends on the reported API version. For example, 4.40 or 5.0
                // use CmExecuteRemoteUpdate, while 4.39 or 3.x use CmSetRemoteUpdateBuffer.
                if (vers.Version > 4 || (vers.Version == 4 && vers.SubVersion >= 40))
                {
                    CmFas[] FASdest;
                    // The same update is attempted up to three times, stopping at the first
                    // success. The result of the last attempt made is returned.
                    result = CodeMeterApi.CmExecuteRemoteUpdate(crit,
                                        CmExecuteRemoteUpdateOption.RU_WRITE_LICENSE_UPDATE,
                                        RemoteUpdateFileBuffer,
                                        null,
                                        out FASdest);
                    if (false == result)
                    {
                        uint error = CodeMeterApi.CmGetLastErrorCode();
                        result = CodeMeterApi.CmExecuteRemoteUpdate(crit,
                                        CmExecuteRemoteUpdateOption.RU_WRITE_LICENSE_UPDATE,
                                        RemoteUpdateFileBuffer,
                                        null,
                                        out FASdest);

                        if (false == result)
                        {
                            error = CodeMeterApi.CmGetLastErrorCode();
                            result = CodeMeterApi.CmExecuteRemoteUpdate(crit,
                                        CmExecuteRemoteUpdateOption.RU_WRITE_LICENSE_UPDATE,
                                        RemoteUpdateFileBuffer,
                                        null,
                                        out FASdest);
                        }
                    }
                }
                else
                {
                    // For older versions the access is opened again with the same request, and the
                    // buffer is handed to CmSetRemoteUpdateBuffer, whose return value becomes the
                    // result.
                    crit = CodeMeterApi.CmAccess2(0, acs);
                    result = CodeMeterApi.CmSetRemoteUpdateBuffer(crit, RemoteUpdateFileBuffer);
                }
            }
            return result;
        }

        /// <summary>
        /// This method returns the File Buffer for any FirmCode in any connected dongle box
        /// of the Firmcodes provided.
        /// </summary>
        /// <param name="FirmCodes"></param>
        /// <returns></returns>
        public string getFileBuffer(uint[] FirmCodes)
        {
            string fileBuffer = string.Empty;
            // A new access is opened from CodeMeterAccess, carrying any mask and serial set
            // through the properties. It replaces the stored handle, so later queries and the
            // finalizer use this new one.
            CodeMeterHCMSysEntry = CodeMeterApi.CmAccess(0, CodeMeterAccess);
            // Requests the OPF context for the given firm codes. The out argument overwrites the
            // initial empty string.
            CodeMeterApi.CmGetRemoteContextBuffer(CodeMeterHCMSysEntry,
                                    CmGetContextFileOption.CM_DONGLE_OPF,
                                    FirmCodes,
                                    out fileBuffer);
            return fileBuffer;
        }

        /// <summary>
        /// This structure holds all elements of informations, all ProductItems, needed
        /// holds the detailed dongle infomations for any ProduictCode.
        /// </summary>
        public struct ProductItem
        {
            /// <summary>
            /// ProductItem is a value type, so Products holds copies. Changing an item read from
            /// the list does not change the list element. DateTime fields left unset equal
            /// DateTime.MinValue, which FillDongleInformations treats as absent.
            /// </summary>
            private int m_ProductCode;
            public int ProductCode
            {
                get { return m_ProductCode; }
                set { m_ProductCode = value; }
            }
            private int m_FirmAccessCounter;
            public int FirmAccessCounter
            {
                get { return m_FirmAccessCounter; }
                set { m_FirmAccessCounter = value; }
            }
            private string m_Text;
            public string Text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
            private int m_LicenseQuantity;
            public int LicenseQuantity
            {
                get { return m_LicenseQuantity; }
                set { m_LicenseQuantity = value; }
            }
            private int m_UnitCounter;
            public int UnitCounter
            {
                get { return m_UnitCounter; }
                set { m_UnitCounter = value; }
            }
            private DateTime m_ExpirationTime;
            public DateTime ExpirationTime
            {
                get { return m_ExpirationTime; }
                set { m_ExpirationTime = value; }
            }
            private DateTime m_EarliestExpirationTime;
            public DateTime EarliestExpirationTime
            {
                get { return m_EarliestExpirationTime; }
                set { m_EarliestExpirationTime = value; }
            }
            private DateTime m_ActivationTime;
            public DateTime ActivationTime
            {
                get { return m_ActivationTime; }
                set { m_ActivationTime = value; }
            }
            private DateTime m_UsagePeriodStartTime;
            public DateTime UsagePeriodStartTime
            {
                get { return m_UsagePeriodStartTime; }
                set { m_UsagePeriodStartTime = value; }
            }
            private DateTime m_UsagePeriodEndTime;
            public DateTime UsagePeriodEndTime
            {
                get { return m_UsagePeriodEndTime; }
                set { m_UsagePeriodEndTime = value; }
            }
            private int m_UsagePeriodLifeTime;
            public int UsagePeriodLifeTime
            {
                get { return m_UsagePeriodLifeTime; }
                set { m_UsagePeriodLifeTime = value; }
            }
        };

        /// <summary>
        /// This structure holds the FirmCode element and a list of ProductItems, where the 
        /// informations from the dongle-box will be stored.
        /// </summary>
        public struct FirmCodeItem
        {
            /// <summary>
            /// A default FirmCodeItem has a null Products list, and FillDongleInformations uses
            /// that to decide when to create a new list.
            /// </summary>
            private int m_FirmCode;
            public int FirmCode
            {
                get { return m_FirmCode; }
                set { m_FirmCode = value; }
            }
            private string m_Text;
            public string Text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
            private List<ProductItem> m_Products;
            public List<ProductItem> Products
            {
                get { return m_Products; }
                set { m_Products = value; }
            }
        };
    };
}
