/*
 * Serves recommendation rows for a scrip as delimited plain text, taking its inputs either from
 * separate query-string keys or from a single packed "param" value that is unpacked into key/value
 * pairs. Page_Load gathers and logs the inputs, then refuses the request unless the supplied
 * session id matches the one CommonMethods.GetSessionId produces for the user and group.
 * GetRecommendation then runs a stored procedure, drops rows whose tag marks a premium
 * recommendation, and flattens the rest into one string that Page_Load writes and ends the
 * response with.
 */
using FT;
using FT.iNetNet;
using FT.TradingBL;
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Caching;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Data;
using FT.GenericBL;

/// <summary>
/// IRequiresSessionState gives the page access to session state while it handles the request.
/// </summary>
public class RecoHistoryDiet : BasePageUI, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlHead Head2;
    protected HtmlInputHidden MktSegmentID;
    protected HtmlInputHidden Token;
    protected HtmlInputHidden MsgCategories;
    protected HtmlInputHidden RecoTags;

    /// <summary>
    /// Typed accessors that cast the context's profile and application objects to the site's
    /// generated types.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Called when the page is loaded
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Missing segment and token default to "-1", which GetRecommendation turns into null; the
        // other inputs default to empty.
        string strMktSegmentID = "";
        string strToken = "";
        string strAllowedNewsCategories = "";
        string strSessionID = "";
        string strUserID = "";
        string strGroupId = "";
        string strRecoTags = string.Empty;

        Dictionary<string, string> param = new Dictionary<string, string>();
        // When "param" is present, the separate keys are ignored entirely and every value comes
        // from the unpacked string.
        if (Request.QueryString["param"] == null)
        {
            if (Request.QueryString["SegmentID"] != null)
            {
                // Values on this path are trimmed; values unpacked from "param" are used as they
                // are.
                strMktSegmentID = Request.QueryString["SegmentID"].Trim();
            }
            else
            {
                strMktSegmentID = "-1";
            }
            if (Request.QueryString["Token"] != null)
            {
                strToken = Request.QueryString["Token"].Trim();
            }
            else
            {
                strToken = "-1";
            }
            if (Request.QueryString["Categories"] != null)
            {
                strAllowedNewsCategories = Request.QueryString["Categories"].Trim();
            }
            if (Request.QueryString["SessionId"] != null)
            {
                strSessionID = Request.QueryString["SessionId"].Trim();
            }
            if (Request.QueryString["UserId"] != null)
            {
                strUserID = Request.QueryString["UserId"].Trim();
            }
            if (Request.QueryString["GroupId"] != null)
            {
                strGroupId = Request.QueryString["GroupId"].Trim();
            }

            if (Request.QueryString["RecoTags"] != null)
            {
                strRecoTags = Request.QueryString["RecoTags"].Trim();
            }
        }
        else
        {

            string strParams = "";
            if (Request.QueryString["param"] != null)
            {
                strParams = Request.QueryString["param"].Trim();
            }

            // The packed value is passed through jZlib.UnCompressDataJZLib, and only its length is
            // logged so the contents stay out of the log.
            string strDecompressedData = jZlib.UnCompressDataJZLib(strParams);
            LogWriter.WriteLog("RecoHistoryDiet.aspx", "Decrypted", "Length: " + (strDecompressedData == null ? 0 : strDecompressedData.Length));
            // Splits "SegmentID=1&Token=22" into the pairs SegmentID→1 and Token→22; only the text
            // between the first and second '=' becomes the value.
            string[] arr1 = strDecompressedData.Split('&');
            foreach (string item in arr1)
            {
                string[] arr = item.Split('=');
                param.Add(arr[0], arr[1]);
            }

            if (param.ContainsKey("SegmentID"))
                strMktSegmentID = param["SegmentID"];
            else
                strMktSegmentID = "-1";

            if (param.ContainsKey("Token"))
                strToken = param["Token"];
            else
                strToken = "-1";

            if (param.ContainsKey("Categories"))
                strAllowedNewsCategories = param["Categories"];
            else
                strAllowedNewsCategories = "";

            if (param.ContainsKey("SessionId"))
                strSessionID = param["SessionId"];
            else
                strSessionID = "";

            if (param.ContainsKey("UserId"))
                strUserID = param["UserId"];
            else
                strUserID = "";

            if (param.ContainsKey("GroupId"))
                strGroupId = param["GroupId"];
            else
                strGroupId = "";

            if (param.ContainsKey("RecoTags"))
                strRecoTags = param["RecoTags"];
            else
                LogWriter.WriteLog("RecoHistoryDiet.aspx", "Page_Load", "RecoTags key is not passed");
        }
        // The session id is written as "****" when present, so the key itself is not logged.
        LogWriter.WriteLog("RecoHistoryDiet.aspx", "Page_Load", "SegmentID:" + strMktSegmentID + ": Token:" + strToken + ": Categories:" + strAllowedNewsCategories + " :SessionID : " + (strSessionID.Length > 0 ? "****" : "") + " :UserID: " + strUserID
            + " :GroupID: " + strGroupId + "RecoTags: " + strRecoTags);

        // All three of session id, user id and group id must be non-empty, and the session id must
        // equal the value computed from the user and group.
        if (CommonMethods.GetSessionId(strUserID, strGroupId, 0) != strSessionID || strSessionID.Length == 0 || strUserID.Length == 0 || strGroupId.Length == 0)
        {
            Response.Write("Key passed is incorrect or blank");
            return;
        }

        Response.Write(GetRecommendation(strMktSegmentID, strToken, strAllowedNewsCategories, strRecoTags));
        Response.End();
    }

    private string GetRecommendation(string strMktSegmentID, string strToken, string strAllowedNewsCategories, string strRecoTags = "")
    {
        StringBuilder strRecommendation = new StringBuilder();
        try
        {
            // A non-numeric segment or token throws here; the catch below logs it and the page
            // returns an empty string.
            int? intMktSegmentID = Convert.ToInt32(strMktSegmentID);
            int? intToken = Convert.ToInt32(strToken);

            // -1 is the "not given" marker and is passed to the procedure as null.
            if (intMktSegmentID == -1)
                intMktSegmentID = null;

            if (intToken == -1)
                intToken = null;

            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            DataSet ds = null;

            DataTable dtRecommendations = new DataTable();


            // Parameters are passed positionally, so their order must match the procedure's
            // parameter list.
            ds = db.ExecuteDataSet("stp_GetRecommendationsForScrip", intMktSegmentID, intToken, strAllowedNewsCategories, strRecoTags);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Columns.Contains("sRecoTag"))
                        {
                            //used to move columns at last
                            ds.Tables[0].Columns["sRecoTag"].SetOrdinal(ds.Tables[0].Columns.Count - 1);

                            DataView dv = ds.Tables[0].DefaultView;
                            // In a RowFilter, "[*]" matches a literal asterisk, so rows whose tag
                            // contains the text "*PREMIUMRECO" are dropped.
                            dv.RowFilter = "sRecoTag NOT LIKE '%[*]PREMIUMRECO%'";
                            dtRecommendations = dv.ToTable();
                        }
                        else
                        {
                            dtRecommendations = ds.Tables[0];
                        }


                        // Fields are joined with "|" and rows with "$"; two rows of columns A and
                        // B give "a1|b1$a2|b2".
                        for (int i = 0; i < dtRecommendations.Rows.Count; i++)
                        {

                            for (int j = 0; j < dtRecommendations.Columns.Count; j++)
                            {
                                {
                                    strRecommendation.Append(dtRecommendations.Rows[i][j].ToString()); strRecommendation.Append("|");
                                }
                            }

                            // Removes the separator after the row's last field before the row
                            // terminator is appended.
                            if (strRecommendation.ToString().EndsWith("|")) strRecommendation.Remove(strRecommendation.Length - 1, 1);
                            strRecommendation.Append("$");
                        }

                        // Removes the "$" after the final row, so the output has no trailing
                        // separator.
                        if (strRecommendation.ToString().EndsWith("$")) strRecommendation.Remove(strRecommendation.Length - 1, 1);
                    }
                    else
                    {
                        // Returned only when the first table has no rows; with no data set or no
                        // tables the result is an empty string.
                        strRecommendation.Append("No records found");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged and whatever text was built before it is still returned.
            LogWriter.WriteLog("RecoHistoryDiet.aspx", "GetRecommendation", ex.ToString());
        }
        return strRecommendation.ToString();
    }


}
