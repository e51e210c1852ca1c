/*
 * Opens one CodeMeter access handle in the constructor, which throws
 * CmReaderInitializationException if access fails. Every later query reuses that handle: it lists
 * the connected containers, returns their serial numbers, or lists a container's entries for one
 * firm code. Dispose releases the handle once, so callers should dispose the reader when they are
 * finished with it.
 */
using CodeMeter;
using Evvovik.Connect.Logging.Frontend.Library;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evvovik.DentalPortal.Common.Tools.WibuCodeMeterReader {
	public class CmReader : IDisposable, ICmReader {
		private const int EvvovikFirmCode = 101512;
		private static readonly Connect.Logging.Interfaces.IClassLogger Log = LoggerFactory.GetClassLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private bool _alreadyDisposed;
		private readonly Api _cm;
		private readonly CmAccess _cmaccess;
		/// <summary>
		/// Handle shared by every query below. It is valid only between successful construction and
		/// Dispose.
		/// </summary>
		private readonly HCMSysEntry _hcmse;

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The flag makes repeated calls do nothing, so CmRelease runs at most once.
		/// </summary>
		protected virtual void Dispose(bool isDisposing) {
			if (_alreadyDisposed) {
				return;
			}

			if (isDisposing) {
				_cm.CmRelease(_hcmse);
			}

			_alreadyDisposed = true;
		}

		internal CmReader() {
			_cm = new Api();
			_cmaccess = new CmAccess {
				Ctrl = CmAccess.Option.WaitUpTo5SecsIfCmStickIsRemoved
			};
			_hcmse = _cm.CmAccess(0, _cmaccess);
#pragma warning disable 0472
			if (_hcmse == null) {
#pragma warning restore 0472
				// The error text is read straight after the failed call so that it describes this
				// failure.
				var message = "CmReader initialization failed: " + _cm.CmGetLastErrorText();
				Log.Log.Error(message);
				throw new CmReaderInitializationException(message);
			}
		}

		public static ICmReader Create() {
			return new CmReader();
		}

		/// <summary>
		/// Logs an error and returns 0 when no container is found; otherwise returns the container
		/// count.
		/// </summary>
		internal int GetNumberOfDongles() {
			var boxes = GetCmBoxes();
			if (!boxes.Any()) {
				Log.Log.Error("No cm container have been found. " + _cm.CmGetLastErrorText());
				return 0;
			}
			return boxes.Length;
		}

		private CmBoxInfo[] GetCmBoxes() {
			var cmBoxInfos = _cm.CmGetBoxes(_hcmse, CmGetBoxesOption.None);
			return cmBoxInfos;
		}

		internal void PrintDongleInfos() {
			var boxes = GetCmBoxes();
			foreach (var boxInfo in boxes) {
				var boxContentEntrys = GetBoxInfos(boxInfo);
				foreach (var entry in boxContentEntrys) {
				}
			}
		}

		internal List<CmBoxEntry2> GetBoxInfos(CmBoxInfo boxInfo) {
			// Lists only the entries stored under EvvovikFirmCode on this one dongle.
			var boxContentEntrys = _cm.CmGetBoxContents2(_hcmse, CmGetBoxContentsOption.None, EvvovikFirmCode, boxInfo);
			return boxContentEntrys.ToList();
		}

		private string ByteArrayToHex(byte[] array) {
			return BitConverter.ToString(array).Replace("-", "");
		}

		/// <summary>
		/// Containers are read once per call. Invariant culture keeps the digits independent of the
		/// current locale.
		/// </summary>
		public IEnumerable<string> GetSerialsOfDongles() {
			return GetCmBoxes()
				.Select(x =>
					x.SerialNumber.ToString(CultureInfo.InvariantCulture)
				);
		}
	}
	[Serializable]
	public class CmReaderInitializationException : Exception {
		public CmReaderInitializationException() {
		}

		public CmReaderInitializationException(string message) : base(message) {
		}

		public CmReaderInitializationException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
