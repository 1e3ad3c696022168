/*
 * Records one test result through ADO and returns "OK" or "NG;" with the error text. WritData
 * appends a row to a per-station table named from the type code and station, reads back its date
 * and sequence column, then inserts or updates the matching row in a summary table. CodeCommand
 * and Sql_Get_SQLServer_Date both run on cn, so it must be open before either is called.
 */
namespace BTSData;

using ADODB;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

public class BTSData
{
    public Connection cn;
    public Recordset sq;

    private const string sIp = "10.103.4.1";
    private const string sIC = "battery";
    private const string sPW = "YOUR_PASSWORD";
    private const string sUID = "battery";
    private const string SQL = ";Initial Catalog=battery;Data Source=10.103.4.1;Password=YOUR_PASSWORD;User ID=battery";
    private const string Sconn = "Provider=SQLOLEDB.1;Persist Security Info=True;Initial Catalog=battery;Data Source=10.103.4.1;Password=YOUR_PASSWORD;User ID=battery";

    public BTSData()
    {
        cn = new Connection();
        sq = new Recordset();
    }

    public string WritData(string sType, string sStation, string sStep, string sCode, string sResult, string sDevice, string sUnit, string sChannel, string sCap)
    {
        int iStep = default;
        var sSQL = default(string);
        int iRec = default;
        var SEC1 = "";
        var SEC2 = default(string);
        int lStepTo;
        DateTime sDate;
        long lSeq;
        string sRet, sLabel;
        // Val reads the leading number, so station "1" gives lStepTo 5 and anything else, text
        // included, gives 6.
        if (Conversion.Val(sStation) == 1.0d)
            lStepTo = 5;
        else
            lStepTo = 6;
        if (sResult == "OK")
            sLabel = "0";
        else
            sLabel = "1";
        string[] CapArray = Strings.Split(sCap, ";");
        sRet = "OK";
        // Mid is 1-based: type "ABW123" picks "W", giving SEC1 "WCP123" and, for station 1, tables
        // [WCP123001_05A] and [WCP123001_00A]; any other letter leaves SEC1 empty.
        var converted = Strings.Mid(sType, 3, 1);
        if (converted == "W")
        {
            SEC1 = "WCP" + Strings.Mid(sType, 4, 3);
            SEC2 = SEC1;
        }
        else if (converted == "P")
        {
            SEC1 = "PBP" + Strings.Mid(sType, 4, 3);
            SEC2 = SEC1;
        }
        else if (converted == "B")
        {
            SEC1 = "BCP" + Strings.Mid(sType, 4, 3);
            SEC2 = SEC1;
        }

        try
        {
            // iStep tells the catch block what to close: 1 before cn is open, 2 while a recordset
            // opens, 3 while a row is pending.
            iStep = 1;
            cn.Open(Sconn, "", "");
            iStep = 2;
            sSQL = "Select * from " + QuoteName(SEC1 + "001_0" + lStepTo + "A") + " where PCM_BarCode=? ";
            // A client-side cursor gives a real RecordCount, which numbers the new row.
            sq.CursorLocation = CursorLocationEnum.adUseClient;
            sq.Open(CodeCommand(sSQL, sCode, 1), Type.Missing, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
            iRec = sq.RecordCount;
            sq.AddNew();
            sq.Fields["PCM_BarCode"].Value = sCode;
            // Earlier rows for this code plus one, so a code's third test stores No 3.
            sq.Fields["No"].Value = iRec + 1;
            sq.Fields["date"].Value = Sql_Get_SQLServer_Date();
            sq.Fields["Result"].Value = sLabel;
            sq.Fields["CompterName"].Value = sStep;
            sq.Fields["Device_id"].Value = sDevice;
            sq.Fields["unit_id"].Value = sUnit;
            sq.Fields["chl_id"].Value = sChannel;
            // Loop uses its own counter; iStep is 3 from here so the catch block cancels the new row.
            iStep = 3;
            // UBound minus one skips the last piece: "3.2;3.4;" splits into "3.2", "3.4" and "",
            // filling Cap1 and Cap2 only.
            for (var iCap = 0; iCap <= Information.UBound(CapArray, 1) - 1; iCap++)
                sq.Fields["Cap" + Conversions.ToString(iCap + 1)].Value = CapArray[iCap];
            sq.Update();
            // Read back after Update so the summary row gets the stored date and sequence value of
            // the row just added.
            sDate = Conversions.ToDate(sq.Fields["date"].Value);
            lSeq = Conversions.ToLong(sq.Fields["自動編號" + lStepTo].Value);
            sq.Close();
            iStep = 2;
            sSQL = "Select * from " + QuoteName(SEC2 + "001_00A") + " where PCM_BarCode=? or  Pack_BarCode=?";
            sq.CursorLocation = CursorLocationEnum.adUseClient;
            // The code is bound once per placeholder to match either barcode column; with no match
            // a new summary row is added, otherwise the first match is edited.
            sq.Open(CodeCommand(sSQL, sCode, 2), Type.Missing, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
            if (sq.RecordCount == 0)
            {
                sq.AddNew();
                sq.Fields["PCM_BarCode"].Value = sCode;
            }

            // Summary result is 0 on pass and lStepTo on failure, e.g. 6 when station 2 fails.
            if (sLabel == "0")
                sq.Fields["result"].Value = "0";
            else
                sq.Fields["result"].Value = lStepTo.ToString();
            sq.Fields["自動編號" + lStepTo].Value = lSeq;
            sq.Fields["Result" + lStepTo].Value = sLabel;
            sq.Fields["Date" + lStepTo].Value = sDate;
            iStep = 3;
            sq.Update();
            sq.Close();
            cn.Close();
            sRet = "OK";
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            switch (iStep)
            {
                case var @case when @case == 2:
                    {
                        cn.Close();
                        break;
                    }
                case var case1 when case1 == 3:
                    {
                        sq.CancelUpdate();
                        sq.Close();
                        cn.Close();
                        break;
                    }
            }

            // SetProjectError loaded the exception into Err, so Description is its message.
            sRet = "NG;" + Information.Err().Description;
            ProjectData.ClearProjectError();
        }

        return sRet;
    }

    private static string QuoteName(string sName)
    {
        // Doubles any ']' inside the brackets, so "a]b" becomes "[a]]b]".
        return "[" + sName.Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Binds iCount copies of sCode as nvarchar inputs, one per '?' in sSQL; null becomes empty and
    /// the size is never below 1.
    /// </summary>
    private Command CodeCommand(string sSQL, string sCode, int iCount)
    {
        var cmd = new Command();
        var sValue = sCode ?? "";
        cmd.ActiveConnection = cn;
        cmd.CommandText = sSQL;
        for (var i = 0; i < iCount; i++)
            cmd.Parameters.Append(cmd.CreateParameter("", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, Math.Max(sValue.Length, 1), sValue));
        return cmd;
    }

    /// <summary>
    /// Runs on cn, which must be open, so stored dates come from the database server's clock,
    /// returned as a string.
    /// </summary>
    public string Sql_Get_SQLServer_Date()
    {
        var m_Rs = new Recordset();
        string strReturn, strSQL;
        strSQL = "select getdate()";
        m_Rs.Open(strSQL, cn, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
        strReturn = Conversions.ToString(m_Rs.Fields[0].Value);
        m_Rs.Close();
        m_Rs = null;
        return strReturn;
    }
}
