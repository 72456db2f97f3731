/*
 * Builds JSON request strings for a configuration server and reads its replies. Most
 * database-style requests share one shape: a header pair set through
 * JsonUtilities.AddRequestHeaders, an optional "ticket", and an "actions" array holding one action
 * object with "action", "object" and fields such as "key", "values" or "filter". The Add* helpers
 * take such a string, parse it, attach extra fields (columns, associations) to its first action
 * and serialize it again, so callers chain them after a Get*Json call. GetBatchDBCmd merges the
 * first action of several such strings into one request, and GetDBResult with IsResultSucessful
 * interprets the reply. Other methods build flat commands that carry a message name and a few
 * parameters instead of actions.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Jayrock.Json;

namespace EvroTro.CAS.Api.Config
{
  /// <summary>
  /// Has no fields; each method builds new JsonObject instances and returns their serialized text,
  /// so calls share no state and can run in any order.
  /// </summary>
  public static class CASConfig
  {
    /// <summary>
    /// Header pair used by the read, list, update, create, delete and batch builders.
    /// </summary>
    private static void AddRequestHeadersSystemConfig(JsonObject jo)
    {
      JsonUtilities.AddRequestHeaders(jo, "system", "config");
    }

    /// <summary>
    /// Header pair for flat commands; sMessage names the operation, such as "get-user-info", and
    /// the parameters go directly on the same object.
    /// </summary>
    private static void AddRequestHeadersRegularConfig(JsonObject jo, string sMessage)
    {
      JsonUtilities.AddRequestHeaders(jo, "config", sMessage);
    }

    /// <summary>
    /// Canned queries use their own header pair and carry only the query name, with no ticket or
    /// actions.
    /// </summary>
    public static string GetQueryJson(string sQueryName)
    {
      JsonObject jo = new JsonObject();
      JsonUtilities.AddRequestHeaders(jo, "system", "canned-query");
      jo.Add("query-name", sQueryName);
      return jo.ToString();
    }

    /// <summary>
    /// Builds a single "read" action; each entry of keys becomes a field of the "key" object with a
    /// string value, which is why callers convert numeric identifiers with ToString() first. The
    /// ticket is written even when null or empty, unlike in the list, update, create and delete
    /// builders.
    /// </summary>
    public static string GetReadJson(string sTicket, string sObjectName, Dictionary<string, string> keys)
    {
      JsonObject key = new JsonObject();
      foreach (string sKey in keys.Keys)
      {
        key.Put(sKey, keys[sKey]);
      }
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "read");
      jAction.Put("object", sObjectName);
      jAction.Put("key", key);
      JsonArray jArray = new JsonArray();
      jArray.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      jReq.Put("ticket", sTicket);
      jReq.Put("actions", jArray);
      return jReq.ToString();
    }

    /// <summary>
    /// Same as the overload above but writes no "ticket" field at all; the mailbox, directory entry
    /// and DN reads use this form.
    /// </summary>
    public static string GetReadJson(string sObjectName, Dictionary<string, string> keys)
    {
      JsonObject key = new JsonObject();
      foreach (string sKey in keys.Keys)
      {
        key.Put(sKey, keys[sKey]);
      }
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "read");
      jAction.Put("object", sObjectName);
      jAction.Put("key", key);
      JsonArray jArray = new JsonArray();
      jArray.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      jReq.Put("actions", jArray);
      return jReq.ToString();
    }

    /// <summary>
    /// Parses an existing request, sets the "select" array of its first action to the given column
    /// names and returns the new text. Only the first action is touched; a request whose "actions"
    /// array is empty comes back with no "select" added.
    /// </summary>
    public static string AddColumnSelection(string strJsonCmd, string[] columns)
    {
      JsonObject jRequest = JsonUtilities.ParseJsonObject(strJsonCmd);
      JsonArray jColumns = new JsonArray();
      foreach (string sColumn in columns)
      {
        jColumns.Add(sColumn);
      }
      JsonArray jActions = JsonUtilities.JArray(jRequest, "actions");
      if (jActions.Count > 0)
      {
        (jActions[0] as JsonObject).Put("select", jColumns);
      }
      return jRequest.ToString();
    }

    /// <summary>
    /// Like AddColumnSelection but writes an "association" array of names, the form used with a
    /// read (GetPDLInfoJson); AddListAssociation writes a single string under the same field name
    /// instead.
    /// </summary>
    public static string AddReadAssociation(string strJsonCmd, string[] associations)
    {
      JsonObject jRequest = JsonUtilities.ParseJsonObject(strJsonCmd);
      JsonArray jAssociations = new JsonArray();
      foreach (string sAssociation in associations)
      {
        jAssociations.Add(sAssociation);
      }
      JsonArray jActions = JsonUtilities.JArray(jRequest, "actions");
      if (jActions.Count > 0)
      {
        (jActions[0] as JsonObject).Put("association", jAssociations);
      }
      return jRequest.ToString();
    }

    /// <summary>
    /// Passes null keys, so the resulting list action has no "key" object.
    /// </summary>
    public static string GetListJson(string sTicket, string sObjectName, Dictionary<string, string> filter)
    {
      return GetListJson(sTicket, sObjectName, filter, null);
    }

    /// <summary>
    /// Builds a "list" action. The "key" object is written only when keys has entries and "filter"
    /// only when filter has entries; both may be null. The ticket is left out when null or empty.
    /// </summary>
    public static string GetListJson(string sTicket, string sObjectName, Dictionary<string, string> filter, Dictionary<string, string> keys)
    {
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "list");
      jAction.Put("object", sObjectName);
      if (keys != null && keys.Count > 0)
      {
        JsonObject key = new JsonObject();
        foreach (string sKey in keys.Keys)
        {
          key.Put(sKey, keys[sKey]);
        }
        jAction.Put("key", key);
      }
      if (filter != null && filter.Count > 0)
      {
        // Each filter entry adds two flat elements, a "name=?" placeholder followed by its value;
        // for example { UserDN: "201" } gives ["UserDN=?", "201"], and a second entry appends two
        // more elements to the same array.
        JsonArray jFilter = new JsonArray();
        foreach (string sKey in filter.Keys)
        {
          jFilter.Add(sKey + "=?");
          jFilter.Add(filter[sKey]);
        }
        jAction.Put("filter", jFilter);
      }
      JsonArray jArray = new JsonArray();
      jArray.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      if (!string.IsNullOrEmpty(sTicket))
      {
        jReq.Put("ticket", sTicket);
      }
      jReq.Put("actions", jArray);
      return jReq.ToString();
    }

    /// <summary>
    /// Sets "association" on the first action to a single name, overwriting any earlier value
    /// rather than appending as AddCreateAssociation does.
    /// </summary>
    public static string AddListAssociation(string strJsonCmd, string strAssociation)
    {
      JsonObject jRequest = JsonUtilities.ParseJsonObject(strJsonCmd);
      JsonArray jActions = JsonUtilities.JArray(jRequest, "actions");
      if (jActions.Count > 0)
      { 
        (jActions[0] as JsonObject).Put("association", strAssociation);
      }
      return jRequest.ToString();
    }

    /// <summary>
    /// Builds an "update" action keyed by keys with new field values from values. Because values
    /// holds objects, ints and bools keep their JSON types, while key values are always strings.
    /// With bCreate true the action also carries "update_or_create": true, as SetPCMPropertiesJson,
    /// SetDNFollowDestinationJson and UpdateUserPhone request.
    /// </summary>
    public static string GetUpdateJson(string sTicket, string sObjectName, 
      Dictionary<string, string> keys, Dictionary<string, object> values,
      bool bCreate)
    {
      JsonObject key = new JsonObject();
      foreach (string sKey in keys.Keys)
      {
        key.Put(sKey, keys[sKey]);
      }
      JsonObject value = new JsonObject();
      foreach (string sKey in values.Keys)
      {
        value.Put(sKey, values[sKey]);
      }
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "update");
      jAction.Put("object", sObjectName);
      if (bCreate)
      {
        jAction.Put("update_or_create", true);
      }
      jAction.Put("key", key);
      jAction.Put("values", value);
      JsonArray jArray = new JsonArray();
      jArray.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      if (!string.IsNullOrEmpty(sTicket))
      {
        jReq.Put("ticket", sTicket);
      }
      jReq.Put("actions", jArray);
      return jReq.ToString();
    }

    /// <summary>
    /// Builds a "create" action with only "values" and no key; child rows are attached afterwards
    /// through AddCreateAssociation.
    /// </summary>
    public static string GetCreateJson(string sTicket, string sObjectName,
      Dictionary<string, object> values)
    {
      JsonObject value = new JsonObject();
      foreach (string sKey in values.Keys)
      {
        value.Put(sKey, values[sKey]);
      }
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "create");
      jAction.Put("object", sObjectName);
      jAction.Put("values", value);
      JsonArray jArray = new JsonArray();
      jArray.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      if (!string.IsNullOrEmpty(sTicket))
      {
        jReq.Put("ticket", sTicket);
      }
      jReq.Put("actions", jArray);
      return jReq.ToString();
    }

    /// <summary>
    /// Turns jdict into a table and appends it to the first action's "associations" array under the
    /// name association. Row 0 holds the header names and each later row one item's values in
    /// header order; for example header DN, Order with two items gives
    /// [["DN","Order"],["201",1],["202",2]]. Associations already on the action are copied first,
    /// so repeated calls (actions, criteria and numbers for one ECR rule) accumulate instead of
    /// replacing each other.
    /// </summary>
    public static string AddCreateAssociation(string strJsonCmd, string association, JsonDictionary jdict)
    {
      JsonArray jAssociations = new JsonArray();
      JsonArray newdict = new JsonArray();
      
      JsonArray open = new JsonArray();
      foreach (string sHeader in jdict.Header)
      {
        open.Add(sHeader);
      }
      newdict.Add(open);
      // Values are fetched per header name, so each row's positions match the header row built
      // just above.
      foreach (JsonDictionaryItem jdictItem in jdict)
      {
        JsonArray arr = new JsonArray();
        foreach (string sHeader in jdict.Header)
        {
          arr.Add(jdictItem.GetObject(sHeader));
        }
        newdict.Add(arr);
      }

      JsonObject jRequest = JsonUtilities.ParseJsonObject(strJsonCmd);
      JsonArray jActions = JsonUtilities.JArray(jRequest, "actions");
      if (jActions.Count > 0)
      {
        JsonObject jAction = jActions[0] as JsonObject;
        // Existing entries are copied into the new array, which then replaces the old
        // "associations" value.
        if (jAction.Contains("associations"))
        {
          JsonArray jOriginalAssociations = jAction["associations"] as JsonArray;
          for (int i = 0; i < jOriginalAssociations.Count; i++)
          {
            jAssociations.Add(jOriginalAssociations[i] as JsonObject);
          }
        }
        // Each association is its own single-field object, name mapped to table, inside the array.
        JsonObject joThisAssociation = new JsonObject();
        joThisAssociation.Put(association, newdict);
        jAssociations.Add(joThisAssociation);
        jAction.Put("associations", jAssociations);
      }
      return jRequest.ToString();
    }

    /// <summary>
    /// Builds a "delete" action whose "key" object is filled from keys exactly as given; the ticket
    /// is left out when null or empty.
    /// </summary>
    public static string GetDeleteJson(string sTicket, string sObjectName,
      Dictionary<string, string> keys)
    {
      JsonObject key = new JsonObject();
      foreach (string sKey in keys.Keys)
      {
        key.Put(sKey, keys[sKey]);
      }
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "delete");
      jAction.Put("object", sObjectName);
      jAction.Put("key", key);
      JsonArray jArray = new JsonArray();
      jArray.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      if (!string.IsNullOrEmpty(sTicket))
      {
        jReq.Put("ticket", sTicket);
      }
      jReq.Put("actions", jArray);
      return jReq.ToString();
    }

    /// <summary>
    /// Combines several single-action requests into one. From each input only the first element of
    /// "actions" is kept, along with any select, association or associations fields already
    /// attached to it; the input's own headers and ticket are dropped and sTicket is sent instead.
    /// Inputs that parse to null or have no actions contribute nothing, so the result can carry an
    /// empty "actions" array.
    /// </summary>
    public static string GetBatchDBCmd(string sTicket, string[] strJsonCmds)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersSystemConfig(jReq);
      jReq.Put("ticket", sTicket);
      JsonArray jActions = new JsonArray();

      foreach (string strJsonCmd in strJsonCmds)
      {
        JsonObject jCmd = JsonUtilities.ParseJsonObject(strJsonCmd);
        if (jCmd != null)
        {
          JsonArray jReqActions = JsonUtilities.JArray(jCmd, "actions");
          if ((jReqActions != null) && (jReqActions.Length > 0))
          {
            jActions.Add(jReqActions[0]);
          }
        }
      }
      jReq.Put("actions", jActions);

      return jReq.ToString();
    }

    /// <summary>
    /// Reads a reply. sBadJson receives the "system.config.response.bad" string when that field
    /// exists, and the method returns the "results" array of the "system.config.response" object;
    /// both can come from the same reply. Returns null when parsing yields null or the response
    /// object is absent.
    /// </summary>
    public static JsonArray GetDBResult(string joString, out string sBadJson)
    {
      sBadJson = null;

      JsonObject jo = JsonUtilities.ParseJsonObject(joString);
      if (jo != null)
      {
        if (jo.Contains("system.config.response.bad"))
        {
          sBadJson = jo["system.config.response.bad"] as string;
        }

        JsonObject joResponse = JsonUtilities.JObject(jo, "system.config.response");
        if (joResponse != null)
        {
          return JsonUtilities.JArray(joResponse, "results");
        }
      }

      return null;
    }

    /// <summary>
    /// A result counts as successful when its "error" value is 0 or -7; a null result is not
    /// successful.
    /// </summary>
    public static bool IsResultSucessful(JsonObject result)
    {
      bool bResult = false;
      if (result != null)
      {
        int nError = JsonUtilities.JInt(result, "error");
        if (nError == -7 || nError == 0)
        {
          bResult = true;
        }
      }
      return bResult;
    }

    /// <summary>
    /// PCM preferences live in UserPCMPreference keyed by the extension as UserDN.
    /// </summary>
    public static string GetPCMPropertiesJson(string sTicket, string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return GetReadJson(sTicket, "UserPCMPreference", keys);
    }

    /// <summary>
    /// Uses update-or-create, so the same call serves a first save and later changes.
    /// </summary>
    public static string SetPCMPropertiesJson(string sTicket, string sExt, Dictionary<string, object> dictValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return GetUpdateJson(sTicket, "UserPCMPreference", keys, dictValues, true);
    }

    /// <summary>
    /// The client fields are written only when at least one is given, and then both together; a
    /// nonzero type with an empty version sends the version as it was passed.
    /// </summary>
    public static string GetServerVersionJson(int nClientType, string sClientVersion)
    {
      JsonObject jCmd = new JsonObject();
      AddRequestHeadersRegularConfig(jCmd, "get-server-version");

      if (nClientType != 0 || !string.IsNullOrEmpty(sClientVersion))
      {
        jCmd.Put("client-type", nClientType);
        jCmd.Put("client-version", sClientVersion);
      }
      return jCmd.ToString();
    }

    /// <summary>
    /// "lang-dir" is left out when the culture name is null or empty.
    /// </summary>
    public static string GetHelpFileURLJson(string sCultureName)
    {
      JsonObject jCmd = new JsonObject();
      AddRequestHeadersRegularConfig(jCmd, "get-help-file-url");
      if (!string.IsNullOrEmpty(sCultureName))
      {
        jCmd.Put("lang-dir", sCultureName);
      }
      return jCmd.ToString();
    }

    public static string GetUserInfoJson()
    {
      JsonObject jGetUserInfo = new JsonObject();
      AddRequestHeadersRegularConfig(jGetUserInfo, "get-user-info");
      return jGetUserInfo.ToString();
    }

    public static string GetUserExtension()
    {
      JsonObject jGetUserExtension = new JsonObject();
      AddRequestHeadersRegularConfig(jGetUserExtension, "get-user-extension");
      return jGetUserExtension.ToString();
    }

    /// <summary>
    /// Reads the User row for the extension through the ticketed read overload.
    /// </summary>
    public static string GetDBUserInfoJson(string sTicket, string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return CASConfig.GetReadJson(sTicket, "User", keys);
    }

    /// <summary>
    /// Password changes go through the auth header pair, with "args" holding the old password then
    /// the new one; no ticket field is added.
    /// </summary>
    public static string SetUserGUIPasswordJson(string sExt, string sOldPassword, string sNewPassword)
    {
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "change_client_password");
      jAction.Put("object", "User");
      JsonArray jValues = new JsonArray();
      jValues.Add(sOldPassword);
      jValues.Add(sNewPassword);
      jAction.Put("args", jValues);

      JsonArray jActions = new JsonArray();
      jActions.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersAuth(jReq);
      jReq.Put("actions", jActions);
      return jReq.ToString();
    }

    /// <summary>
    /// Same shape as the GUI variant above, using the voice-mail password action.
    /// </summary>
    public static string SetUserTUIPasswordJson(string sExt, string sOldPassword, string sNewPassword)
    {
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "change_voice_mail_password");
      jAction.Put("object", "User");
      JsonArray jValues = new JsonArray();
      jValues.Add(sOldPassword);
      jValues.Add(sNewPassword);
      jAction.Put("args", jValues);

      JsonArray jActions = new JsonArray();
      jActions.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersAuth(jReq);
      jReq.Put("actions", jActions);
      return jReq.ToString();
    }

    /// <summary>
    /// Privacy mode is stored as IMPrivacySetting on the User row; plain update, no create.
    /// </summary>
    public static string SetPrivacyModeJson(string sTicket, string sExt, int mode)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      Dictionary<string, object> values = new Dictionary<string, object>();

      keys["UserDN"] = sExt;
      values["IMPrivacySetting"] = mode;

      return GetUpdateJson(sTicket, "User", keys, values, false);
    }

    /// <summary>
    /// Writes HeadsetMode on the User row through the database update path.
    /// </summary>
    public static string SetHandsFreeModeJson(string sTicket, string sExt, bool mode)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      Dictionary<string, object> values = new Dictionary<string, object>();

      keys["UserDN"] = sExt;
      values["HeadsetMode"] = mode;
      return GetUpdateJson(sTicket, "User", keys, values, false);
    }

    /// <summary>
    /// Flat-command form of the hands-free setting: only the "handsfree" flag is sent.
    /// </summary>
    public static string SetHandsFreeMode(string sExt, bool mode)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-handsfree-mode");
      jReq.Put("handsfree", mode);
      return jReq.ToString();
    }

    /// <summary>
    /// Caller chooses the columns in dictValues; the key is fixed to the extension as UserDN.
    /// </summary>
    public static string SetUserSettingJson(string sTicket, string sExt, Dictionary<string, object> dictValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return GetUpdateJson(sTicket, "User", keys, dictValues, false);
    }

    public static string GetIpdtSettingInfoJson()
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "ipdt-get-user-settings");
      return jReq.ToString();
    }

    /// <summary>
    /// The given string is sent under "pwd" unchanged.
    /// </summary>
    public static string GetCfgValidateTUIPwdJson(string sTuiPwdHash)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "authenticate-tui-pwd");
      jReq.Put("pwd", sTuiPwdHash);
      return jReq.ToString();
    }

    public static string GetHighLevelFeaturesJson()
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "get-high-level-features");
      return jReq.ToString();
    }

    public static string GetWebConferenceSettingsJson()
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "get-web-conference-settings");
      return jReq.ToString();
    }

    /// <summary>
    /// Flat command with no ticket, whereas SetTUIPassword below writes a ticket even when null.
    /// </summary>
    public static string SetGUIPassword(string sOldPassword, string sNewPassword)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-gui-pwd");
      jReq.Put("current-pwd", sOldPassword);
      jReq.Put("new-pwd", sNewPassword);
      return jReq.ToString();
    }

    public static string SetTUIPassword(string sTicket, string sOldPassword, string sNewPassword)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-tui-pwd");
      jReq.Put("ticket", sTicket);
      jReq.Put("current-pwd", sOldPassword);
      jReq.Put("new-pwd", sNewPassword);
      return jReq.ToString();
    }

    /// <summary>
    /// "mode" is always sent; "user-ext" only when the extension is not null or empty.
    /// </summary>
    public static string SetActiveCHM(string sExt, int type)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-active-chm");
      jReq.Put("mode", type);
      if (!string.IsNullOrEmpty(sExt))
      {
        jReq.Put("user-ext", sExt);
      }
      return jReq.ToString();
    }

    public static string GetActiveCHM()
    {
      JsonObject jGetCHM = new JsonObject();
      AddRequestHeadersRegularConfig(jGetCHM, "get-active-chm");
      return jGetCHM.ToString();
    }

    /// <summary>
    /// Always sends "mode"; GetCHMSettings below sends it only for positive values.
    /// </summary>
    public static string GetCHMInfoJson(int type)
    {
      JsonObject jGetCHM = new JsonObject();
      AddRequestHeadersRegularConfig(jGetCHM, "get-chm-settings");
      jGetCHM.Put("mode", type);
      return jGetCHM.ToString();
    }

    public static string SetWallpaperJson(int nWallpaper)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-wallpaper");
      jReq.Put("wallpaper", nWallpaper);
      return jReq.ToString();
    }

    public static string SetRingToneJson(int nRingTone)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-ring-tone");
      jReq.Put("ring-tone", nRingTone);
      return jReq.ToString();
    }

    public static string SetDirectorySortJson(bool bByLastname)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-directory-sort");
      jReq.Put("by-last-name", bByLastname);
      return jReq.ToString();
    }

    public static string SetPhoneThemeJson(int nThemeID)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-theme");
      jReq.Put("theme-id", nThemeID);
      return jReq.ToString();
    }

    /// <summary>
    /// Sends the settings as a table: a header row of eight column names followed by one row per
    /// setting in the same order, with Mode and FwdMode cast to int. Adding a column means changing
    /// both the header row and the value rows; an empty sequence sends the header row alone.
    /// </summary>
    public static string SetCHMSettingsJson(IEnumerable<CHMSettings> chms)
    {
      JsonArray jParams = new JsonArray();
      jParams.Add(new JsonArray(new string[] { "mode", "fwd-mode", "always-dest", "busy-dest", "na-dest", 
                                               "na-rings", "enable-ringall", "enable-greetingonlyvm"}));

      foreach (CHMSettings chm in chms)
      {
        JsonArray jValues = new JsonArray();
        jValues.Add((int)chm.Mode);
        jValues.Add((int)chm.FwdMode);
        jValues.Add(chm.DestAlways);
        jValues.Add(chm.DestBusy);
        jValues.Add(chm.DestNA);
        jValues.Add(chm.RingsNA);
        jValues.Add(chm.EnableRingAll);
        jValues.Add(chm.EnableGreetingOnlyVM);
        jParams.Add(jValues);
      }

      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-chm-settings");
      jReq.Put("chm", jParams);
      return jReq.ToString();
    }

    /// <summary>
    /// Same table layout with sixteen columns; FuncID, FuncIDConn, FuncIDIdle and Mode are cast to
    /// int, and the order of the values must stay aligned with the header row.
    /// </summary>
    public static string SetIPPhoneProgrammedButtonsJson(IEnumerable<ProgButtons> buttons)
    {
      JsonArray jParams = new JsonArray();      
      jParams.Add(new JsonArray( new string[] { "func-id", "func-id-conn", "func-id-idle", "btn-box",
                "dev-order", "button-num", "ring-delay", "call-stack-pos", "chm", "show-when-connected",
                "show-caller-info", "param", "label", "target", "target2", "long-label"}));

      foreach (ProgButtons btn in buttons)
      {
        JsonArray jValues = new JsonArray();
        jValues.Add((int)btn.FuncID);
        jValues.Add((int)btn.FuncIDConn);
        jValues.Add((int)btn.FuncIDIdle);
        jValues.Add(btn.ButtonBox);
        jValues.Add(btn.DevOrder);
        jValues.Add(btn.ButtonNum);
        jValues.Add(btn.RingDelay);
        jValues.Add(btn.CSP);
        jValues.Add((int)btn.Mode);
        jValues.Add(btn.ShowWhenConn);
        jValues.Add(btn.ShowCID);
        jValues.Add(btn.Param);
        jValues.Add(btn.Label);
        jValues.Add(btn.Target);
        jValues.Add(btn.Target2);
        jValues.Add(btn.LabelLong);
        jParams.Add(jValues);
      }
      
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-prog-buttons");
      jReq.Put("buttons", jParams);
      return jReq.ToString();
    }

    public static string SetAgentStateJson(int nAgentState)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-agent-state");
      jReq.Put("state", nAgentState);
      return jReq.ToString();
    }

    /// <summary>
    /// Lists every CallHandlingMode row whose UserDN matches the extension.
    /// </summary>
    public static string GetAllCHMDetailInfoJson(string sTicket, string sExt)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["UserDN"] = sExt;

      return GetListJson(sTicket, "CallHandlingMode", filter);
    }

    /// <summary>
    /// A mode of 0 or below leaves "mode" out of the request.
    /// </summary>
    public static string GetCHMSettings(string sExt, int mode)
    {
      JsonObject jGetCHM = new JsonObject();
      AddRequestHeadersRegularConfig(jGetCHM, "get-chm-settings");
      if (mode > 0)
      {
        jGetCHM.Put("mode", mode);
      }
      return jGetCHM.ToString();
    }

    /// <summary>
    /// Composite key of UserDN and CHMTypeID, the mode being converted to a string for the key
    /// object.
    /// </summary>
    public static string SetCHMDetailInfoJson(string sTicket, string sExt, int nMode,
                                              Dictionary<string, object> oValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;
      keys["CHMTypeID"] = nMode.ToString();
      return GetUpdateJson(sTicket, "CallHandlingMode", keys, oValues, false);
    }

    /// <summary>
    /// An empty filter dictionary produces a list action with no "filter" field.
    /// </summary>
    public static string GetSchedulesJson(string sTicket)
    {
      return GetListJson(sTicket, "Schedule", new Dictionary<string,string>());
    }

    /// <summary>
    /// Escalation profiles are found through their ParentDN.
    /// </summary>
    public static string GetEscalationProfJson(string sTicket, string sExt)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["ParentDN"] = sExt;
      return GetListJson(sTicket, "VoiceMailEscalation", filter);
    }

    /// <summary>
    /// Sets ParentDN in the caller's dictProfileValues, so the caller sees that entry afterwards,
    /// then creates the profile and attaches the step table under VoiceMailEscalationSteps.
    /// </summary>
    public static string AddEscalationProfiles(string sTicket, string sExt, Dictionary<string, object> dictProfileValues,JsonDictionary jDictStepValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      dictProfileValues["ParentDN"] = sExt;
      string s = CASConfig.GetCreateJson(sTicket, "VoiceMailEscalation", dictProfileValues);
      return CASConfig.AddCreateAssociation(s, "VoiceMailEscalationSteps", jDictStepValues);
    }

    /// <summary>
    /// Key pairs the profile id with its ParentDN.
    /// </summary>
    public static string UpdateEscalationProfiles(string sTicket, string sExt,int nEscalationProfileId, Dictionary<string, object> dictValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["EscalationID"] = nEscalationProfileId.ToString();
      keys["ParentDN"] = sExt;

      return GetUpdateJson(sTicket, "VoiceMailEscalation", keys, dictValues, false);
    }

    public static string DeleteEscalationProfileJson(string sTicket, string sExt,int nEscalationId)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["ParentDN"] = sExt;
      keys["EscalationID"] = nEscalationId.ToString();
      return CASConfig.GetDeleteJson(sTicket, "VoiceMailEscalation", keys);
    }

    /// <summary>
    /// Steps are listed by filtering on EscalationID.
    /// </summary>
    public static string GetEscalationProfilesSteps(string sTicket, int nEscalationProfileId)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["EscalationID"] = nEscalationProfileId.ToString();
      return GetListJson(sTicket, "VoiceMailEscalationStep", filter);
    }

    /// <summary>
    /// Composite key of profile id and step id.
    /// </summary>
    public static string UpdateEscalationProfilesSteps(string sTicket , int nEscalationProfileId,int StepId,Dictionary<string,object> dictValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["EscalationID"] = nEscalationProfileId.ToString();
      keys["EscalationStepID"] = StepId.ToString();

      return GetUpdateJson(sTicket, "VoiceMailEscalationStep", keys, dictValues, false);
    }

#region Audio Path
    /// <summary>
    /// Writes UseHeadsetAudioPath on the User row through the database update path.
    /// </summary>
    public static string SetAudioPath(string sTicket, string sExt, int path)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      Dictionary<string, object> values = new Dictionary<string, object>();
      
      keys["UserDN"] = sExt;
      values["UseHeadsetAudioPath"] = path;

      return GetUpdateJson(sTicket, "User", keys, values, false);
    }

    /// <summary>
    /// Flat command carrying only "path".
    /// </summary>
    public static string SetDefaultAudioPath(string sExt, int path)
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "set-default-audio-path");
      jReq.Put("path", path);
      return jReq.ToString();
    }

    /// <summary>
    /// Lists the user's group keyed by UserDN with no filter, then requests the TrunkGroups
    /// association limited to two columns. Each Add step reparses the string and modifies the same
    /// first action.
    /// </summary>
    public static string GetTrunkGroups(string sTicket, string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;
      string s = GetListJson(sTicket, "User.UserGroup", null, keys);
      s = AddListAssociation (s, "TrunkGroups");
      return AddColumnSelection (s, new string[] { "TrunkGroupID", "AccessCode" });
    }
#endregion

#region DNFD - Do not use
    /// <summary>
    /// Reads DNFollowDestination keyed by UserDN.
    /// </summary>
    public static string GetDNFollowDestinationJson(string sTicket, string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return GetReadJson(sTicket, "DNFollowDestination", keys);
    }

    /// <summary>
    /// Update-or-create keyed by the given DN.
    /// </summary>
    public static string SetDNFollowDestinationJson(string sTicket, string strDN,
                                                    Dictionary<string, object> oValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = strDN;
      return GetUpdateJson(sTicket, "DNFollowDestination", keys, oValues, true);
    }
#endregion

#region Delegations
    /// <summary>
    /// Lists delegations where the extension is the grantor.
    /// </summary>
    public static string GetCHMDelegationNumbers(string sTicket, string sExt)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["GrantorDN"] = sExt;

      return GetListJson(sTicket, "CallHandlingModeDelegation", filter);
    }

    /// <summary>
    /// Creates one delegation row pairing grantor and authorized DN.
    /// </summary>
    public static string AddCHMDelegationNumbers(string sTicket, string sExt, string sDN)
    {
      Dictionary<string, object> values = new Dictionary<string, object>();
      values["GrantorDN"] = sExt;
      values["AuthorizedDN"] = sDN;
      return GetCreateJson(sTicket, "CallHandlingModeDelegation", values);
    }

    /// <summary>
    /// Deletes by the same grantor and authorized DN pair used when creating.
    /// </summary>
    public static string DeleteCHMDelegationNumbers(string sTicket, string sExt, string sDN)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["GrantorDN"] = sExt;
      keys["AuthorizedDN"] = sDN;
      return GetDeleteJson(sTicket, "CallHandlingModeDelegation", keys);
    }
#endregion

#region Mailbox
    /// <summary>
    /// Uses the read overload that sends no ticket.
    /// </summary>
    public static string GetMailBoxSettingJson(string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return CASConfig.GetReadJson("Mailbox", keys);
    }

    public static string SetMailBoxSettingJson(string sTicket, string sExt, Dictionary<string, object> oValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;

      return GetUpdateJson(sTicket, "Mailbox", keys, oValues, false);
    }

    /// <summary>
    /// "Enabled"="1" is passed as the filter, giving ["Enabled=?", "1"], and the column selection
    /// is added to that list action.
    /// </summary>
    public static string GetLanguageListJson(string sTicket)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["Enabled"] = "1";

      string s = GetListJson(sTicket, "Language", keys);
      return AddColumnSelection(s, new string[] { "LanguageName", "LanguageID", 
                                                  "LCID", "VoiceLCID" });
    }
#endregion

#region UserTab
    /// <summary>
    /// The AddressID string is used as given; no ticket is sent.
    /// </summary>
    public static string GetUserTabSettingJson(string nTabAddressId)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["AddressID"] = nTabAddressId;

      return GetReadJson("DirectoryEntry", keys);
    }

    public static string SetUserTabSettingJson(string sTicket, string nTabAddressId, Dictionary<string, object> oValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["AddressID"] = nTabAddressId;

      return GetUpdateJson(sTicket, "DirectoryEntry", keys, oValues, false);
    }
#endregion

#region DN
    /// <summary>
    /// DN read without a ticket.
    /// </summary>
    public static string GetUserDNInfoJson(string strDN)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["DN"] = strDN;

      return GetReadJson("DN", keys);
    }

    public static string SetUserDNInfoJson(string sTicket, string strDN,
                                           Dictionary<string, object> oValues)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["DN"] = strDN;

      return GetUpdateJson(sTicket, "DN", keys, oValues, false);
    }
#endregion

    /// <summary>
    /// Reads the System row with SystemID "1".
    /// </summary>
    public static string GetSystemTableJson(string sTicket)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["SystemID"] = "1";

      return GetReadJson(sTicket, "System", keys);
    }

    /// <summary>
    /// Same key as the System read, against SystemEx.
    /// </summary>
    public static string GetSystemExTableJson(string sTicket)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["SystemID"] = "1";

      return GetReadJson(sTicket, "SystemEx", keys);
    }

    /// <summary>
    /// Builds a batch read of up to two Switch rows, skipping any id of 0. Reusing the keys
    /// dictionary works because GetReadJson serializes at once, so the second assignment only
    /// affects the second command. Returns an empty string when both ids are 0.
    /// </summary>
    public static string GetIPPhoneSwitchesJson(string sTicket, int nSwitchID1, int nSwitchID2)
    {
      List<string> cmds = new List<string>();
      Dictionary<string, string> keys = new Dictionary<string, string>();
      
      if (nSwitchID1 != 0)
      {
        keys["SwitchID"] = nSwitchID1.ToString();
        cmds.Add(GetReadJson(sTicket, "Switch", keys));
      }

      if (nSwitchID2 != 0)
      {
        keys["SwitchID"] = nSwitchID2.ToString();
        cmds.Add(GetReadJson(sTicket, "Switch", keys));
      }

      if (cmds.Count > 0)
      {
        return GetBatchDBCmd(sTicket, cmds.ToArray());
      }
      else
      {
        return string.Empty;
      }
    }

#region OSE
    /// <summary>
    /// A null filter lists every OffSystemExtension row.
    /// </summary>
    public static string GetListOSEsJson(string sTicket)
    {
      return GetListJson(sTicket, "OffSystemExtension", null);
    }

    /// <summary>
    /// Single row read by OSEID.
    /// </summary>
    public static string GetReadOSEJson(string sTicket, int nOSEID)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["OSEID"] = nOSEID.ToString();

      return GetReadJson(sTicket, "OffSystemExtension", keys);
    }
#endregion

    public static string GetECRForwardinfoInfoJson()
    {
      JsonObject jReq = new JsonObject();
      AddRequestHeadersRegularConfig(jReq, "get-ecr-forwarding-info");
      return jReq.ToString();
    }

#region Personal Distribution List
    /// <summary>
    /// Creates the list row with owner, number and name, then attaches the member table as
    /// PersonalDistributionListItems.
    /// </summary>
    public static string GetCreatePDLJson(string sTicket, string strUserDN, UInt32 nNumber,
      string strName, JsonDictionary jdict)
    {
      Dictionary<string, object> values = new Dictionary<string, object>();
      values["UserDN"] = strUserDN;
      values["DistributionListID"] = nNumber;
      values["ListName"] = strName;

      string s = GetCreateJson(sTicket, "PersonalDistributionList", values);
      return CASConfig.AddCreateAssociation(s, "PersonalDistributionListItems", jdict);
    }

    /// <summary>
    /// Deletes by list id.
    /// </summary>
    public static string GetDeletePDLJson(string sTicket, UInt32 nPDLID)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["PersonalDistributionListID"] = nPDLID.ToString();

      return GetDeleteJson(sTicket, "PersonalDistributionList", keys);
    }

    /// <summary>
    /// Reads the list and asks for its items through a read association.
    /// </summary>
    public static string GetPDLInfoJson(string sTicket, UInt32 nPDLID)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["PersonalDistributionListID"] = nPDLID.ToString();

      string s = GetReadJson(sTicket, "PersonalDistributionList", keys);
      return AddReadAssociation(s, new string[] { "PersonalDistributionListItems" });
    }

    /// <summary>
    /// System distribution list items are listed by ListDN.
    /// </summary>
    public static string GetSDLInfoJson(string sTicket, string strSDLExt)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["ListDN"] = strSDLExt;

      return GetListJson(sTicket, "DistributionListItem", filter);
    }

    /// <summary>
    /// AddressDN is set only when nonempty and AddressPersonalDistributionListID only when nonzero;
    /// with neither, only the list id is sent.
    /// </summary>
    public static string GetAddPDLMemberJson(string sTicket, UInt32 nPDLId, string strDN, UInt32 nMemberPDLId)
    {
      Dictionary<string, object> values = new Dictionary<string, object>();
      values["PersonalDistributionListID"] = nPDLId;
      if (!string.IsNullOrEmpty(strDN))
      {
        values["AddressDN"] = strDN;
      }
      if (nMemberPDLId != 0)
      {
        values["AddressPersonalDistributionListID"] = nMemberPDLId;
      }
      return GetCreateJson(sTicket, "PersonalDistributionListItem", values);
    }

    public static string GetDeletePDLMemberJson(string sTicket, int nPDLItemId)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["PersonalDistributionListItemID"] = nPDLItemId.ToString();

      return GetDeleteJson(sTicket, "PersonalDistributionListItem", keys);
    }
#endregion

#region  ECR
    /// <summary>
    /// The enabled flag is sent as 1 or 0, e.g. bEnabled false gives IsRuleEnabled 0.
    /// </summary>
    public static string GetCreateECRRule(string sTicket, string sUserDN, string sDescription, 
                                          int nPriority, bool bEnabled)
    {
      Dictionary<string, object> values = new Dictionary<string, object>();
      values["UserDN"] = sUserDN;
      values["Description"] = sDescription;
      values["Priority"] = nPriority;
      values["IsRuleEnabled"] = bEnabled ? 1 : 0;

      return GetCreateJson(sTicket, "ECRRule", values);
    }

    /// <summary>
    /// Chained after GetCreateECRRule; this and the next two methods append to the same
    /// associations array.
    /// </summary>
    public static string GetCreateECRActions(string sJsonCmd, JsonDictionary jdict)
    {
      return CASConfig.AddCreateAssociation(sJsonCmd, "ECRActions", jdict);
    }

    public static string GetCreateECRCriteria(string sJsonCmd, JsonDictionary jdict)
    {
      return CASConfig.AddCreateAssociation(sJsonCmd, "ECRParameters", jdict);
    }

    public static string GetCreateECRNumbers(string sJsonCmd, JsonDictionary jdict)
    {
      return CASConfig.AddCreateAssociation(sJsonCmd, "ECRNumbers", jdict);
    }

    /// <summary>
    /// Lists rules by UserDN.
    /// </summary>
    public static string GetListECRRules(string sTicket, string sUserDN)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["UserDN"] = sUserDN;

      return GetListJson(sTicket, "ECRRule", filter);
    }

    /// <summary>
    /// Key of UserDN and RuleID.
    /// </summary>
    public static string GetDeleteECRRule(string sTicket, string strUserDN, int nRuleID)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = strUserDN;
      keys["RuleID"] = nRuleID.ToString();
      
      return GetDeleteJson(sTicket, "ECRRule", keys);
    }

    /// <summary>
    /// Key holds only UserDN.
    /// </summary>
    public static string GetDeleteAllECRRules(string sTicket, string strUserDN)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = strUserDN;
      
      return GetDeleteJson(sTicket, "ECRRule", keys);
    }

    /// <summary>
    /// This and the next two methods list a rule's child rows by RuleID.
    /// </summary>
    public static string GetListECRParameter(string sTicket, int ruleID)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["RuleID"] = ruleID.ToString();
      return GetListJson(sTicket, "ECRParameter", filter);
    }

    public static string GetListECRAction(string sTicket, int ruleID)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["RuleID"] = ruleID.ToString();
      return GetListJson(sTicket, "ECRAction", filter);
    }

    public static string GetListECRNumber(string sTicket, int ruleID)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["RuleID"] = ruleID.ToString();
      return GetListJson(sTicket, "ECRNumber", filter);
    }
#endregion

#region User Phones
    /// <summary>
    /// Lists phones by UserDN.
    /// </summary>
    public static string GetUserPhones(string sTicket, string strUserDN)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>();
      filter["UserDN"] = strUserDN;

      return GetListJson(sTicket, "UserPhone", filter);
    }

    /// <summary>
    /// Update-or-create keyed by UserDN and phone type. ActivationTypeID is 2 when bPressOne is
    /// true, otherwise 1; for example bPressOne true and 4 rings gives ActivationTypeID 2 and
    /// NoAnswerRings 4.
    /// </summary>
    public static string UpdateUserPhone(string sTicket,
                                         string strUserDN, int nLableType, string strNumber, string strName,
                                         int nTotalRings, bool bPressOne)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = strUserDN;
      keys["UserPhoneTypeID"] = nLableType.ToString();
      Dictionary<string, object> values = new Dictionary<string, object>();
      values["Label"] = strName;
      values["Number"] = strNumber;
      values["ActivationTypeID"] = (bPressOne ? 2 : 1);
      values["NoAnswerRings"] = nTotalRings;

      return GetUpdateJson(sTicket, "UserPhone", keys, values, true);
    }

    /// <summary>
    /// Deletes by the same UserDN and phone type key used in UpdateUserPhone.
    /// </summary>
    public static string DeleteUserPhone(string sTicket,
                                         string strUserDN, int nLableType)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = strUserDN;
      keys["UserPhoneTypeID"] = nLableType.ToString();

      return GetDeleteJson(sTicket, "UserPhone", keys);
    }
  #endregion

  #region Phone Guier
    /// <summary>
    /// Header pair for the platform service request in GetFqdns.
    /// </summary>
    private static void AddRequestHeadersPlateformConfig(JsonObject jo)
    {
      JsonUtilities.AddRequestHeaders(jo, "system", "platform-svc");
    }
    /// <summary>
    /// Header pair for the password change requests.
    /// </summary>
    private static void AddRequestHeadersAuth(JsonObject jo)
    {
      JsonUtilities.AddRequestHeaders(jo, "system", "auth");
    }

    /// <summary>
    /// Lists HqFqdn rows under the platform header; the ticket is written even when null.
    /// </summary>
    public static string GetFqdns(string sTicket)
    {
      JsonObject jAction = new JsonObject();
      jAction.Put("action", "list");
      jAction.Put("object", "HqFqdn"); 

      JsonArray jActions = new JsonArray();
      jActions.Put(jAction);

      JsonObject jReq = new JsonObject();
      AddRequestHeadersPlateformConfig(jReq);
      jReq.Put("ticket", sTicket);
      jReq.Put("actions", jActions);
      return jReq.ToString();
    }
  #endregion

    /// <summary>
    /// Same chain as GetTrunkGroups, using the Wallpapers association and two columns.
    /// </summary>
    public static string GetWallpaperNames(string sTicket, string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;
      string s = GetListJson(sTicket, "User.UserGroup", null, keys);
      s = AddListAssociation(s, "Wallpapers");
      return AddColumnSelection(s, new string[] { "WPID", "WPName" });
    }

    /// <summary>
    /// Same chain again, for the RingTones association.
    /// </summary>
    public static string GetRingToneNames(string sTicket, string sExt)
    {
      Dictionary<string, string> keys = new Dictionary<string, string>();
      keys["UserDN"] = sExt;
      string s = GetListJson(sTicket, "User.UserGroup", null, keys);
      s = AddListAssociation(s, "RingTones");
      return AddColumnSelection(s, new string[] { "RingToneID", "Description" });
    }

  }
}
