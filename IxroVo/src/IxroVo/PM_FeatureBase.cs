/*
 * Declares callback signatures that pass data as string-keyed dictionaries of untyped values;
 * OnExecuteHandler and PBCReturnHandler take both an in and an out dictionary.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    public delegate void TaskStateHandler(Dictionary<string, object> theData);
    public delegate void OnExecuteHandler(String OperatinoName, Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void OnReturnHandler(String OperatinoName, Dictionary<string, object> InData);
    public delegate void PBCReturnHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void NotificationHandler(Dictionary<string, object> theData);
}
