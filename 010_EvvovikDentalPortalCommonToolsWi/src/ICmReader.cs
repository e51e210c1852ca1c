/*
 * Exposes dongle serial numbers as strings, hiding the CodeMeter types.
 */
using System.Collections.Generic;

namespace Evvovik.DentalPortal.Common.Tools.WibuCodeMeterReader {
	public interface ICmReader {
		IEnumerable<string> GetSerialsOfDongles();
	}
}
