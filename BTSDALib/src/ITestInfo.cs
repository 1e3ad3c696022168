/*
 * Declares what windows working on an open test can read from it: channel, two step-program forms,
 * serial, barcode, times, file paths, display rows, NDAX config and per-step rate, mass and
 * capacity texts. It also declares saving test info into a zip stream, plus two event delegates
 * for configuration and file-open events.
 */
using System.Collections.Generic;
using Common;
using ICSharpCode.SharpZipLib.Zip;

namespace BTSDALib
{
    /// <summary>
    /// The open test as the windows that work on it see it (BTSData).
    /// </summary>
    public interface ITestInfo
    {
        Channel GetChl();
        Step GetStep();
        Step9 GetStep9();
        string GetSn();
        string GetBarcode();
        string GetStartTime();
        string GetEndTime();
        string NdaFilePath();
        string FileName();
        List<TreeGridRow> GetDisplayRows();
        string GetStepFileName();
        void SaveTestInfoFromService(ZipOutputStream zipStream, bool bSaveMoveInfo = true);
        XmlNdaxConfig GetNdaxConfig();
        string GetBatteryMass(Step step);
        Step.RateType GetRateType(Step step);
        string GetMultCap(Step step);
        string GetSpecificCap(Step step);
    }

    public delegate void EventConfigHandler(object sender, EventConfigArgs e);

    public delegate void EventOpenFileHandler(object sender, EventOpenFileArgs e);
}
