/*
 * Holds one process-wide Lua state and a table of script texts, and converts values between C# and
 * Lua. LoadAllScript fills the script table from a single gzip package and GetScript reads from
 * it. CreateLuaStateAndOpenAllLib opens the standard libraries and the game modules on the lazily
 * created global state, and DestroyGlobalLua drops both the state and the scripts. LuaSetGlobal,
 * LuaStackVariableToValue and LuaStackTableToObject move values across the Lua stack.
 * ObjectToLuaString writes an object out as Lua table source, while StkIdToObject and
 * ObjectFromLuaTable fill an existing object from a raw Lua value by recursing over its public
 * fields.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using UniLua;
using UniLua.Tools;


/// <summary>
/// 封装的关于lua的工具
/// </summary>
public static class UniLuaUtil
{
    
    /// <summary>
    /// OpenLib's functions are registered under this module name, so Lua code calls them as
    /// util.Sleep, util.UInt64IsZero and util.Exit.
    /// </summary>
    public const string LIB_NAME = "util";
    
    /// <summary>
    /// Created on the first read of GlobalLuaState and cleared by DestroyGlobalLua; every helper
    /// here that uses the global state shares this one instance.
    /// </summary>
    private static ILuaState m_GlobalLuaState = null;
    
    /// <summary>
    /// Maps each package-relative path, with its backslashes turned into forward slashes, to that
    /// script's text decoded as UTF-8.
    /// </summary>
    private static Dictionary<string, string> m_ScriptList = new Dictionary<string, string>();

    /// <summary>
    /// 载入所有脚本
    /// </summary>
    public static IEnumerator LoadAllScript()
    {
        // The table is cleared before the download starts, so a reload never mixes old and new
        // package contents, and GetScript finds nothing while the request is pending.
        m_ScriptList.Clear();
        string url = ResManager.WWW_Path("script/all_scrpt_in_one.package");
        
        WWW fileWWW = new WWW(url);
        // The method returns an IEnumerator, so it must be driven as a Unity coroutine; it resumes
        // here only after the download has finished.
        yield return fileWWW;
        
        if (fileWWW.bytes != null)
        {
            
            // Any failure while unpacking or decoding is logged and ends the loop, so scripts
            // stored before the failure stay in the table and the rest are absent.
            try
            {
                
                DataPackage pack = new DataPackage(fileWWW.bytes, DataPackage.CompressMode.Gzip);
                
                List<string> all_included_file = pack.AllFileInPackage;
                
                foreach (string name in all_included_file)
                {
                    byte[] data = pack.GetDataBlock(name);
                    if (data != null)
                    {
                        string scrpt = Utf8Util.String(data);
                        // Normalising the separators lets callers use forward slashes; for
                        // example, a package entry "js\main" is stored under "js/main".
                        m_ScriptList[name.Replace('\\', '/')] = scrpt;
                    }
                    
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 从资源包里读找到某个脚本文件 (参数url为相对资源包里的路径如"js/main" )
    /// </summary>
    /// <param name="url">资源包里的路径</param>
    /// <returns>the script</returns>
    public static string GetScript(string url)
    {
        string ret = "";
        // On a miss, TryGetValue overwrites ret with null, so an unknown path returns null rather
        // than the empty string.
        m_ScriptList.TryGetValue(url, out ret);
        return ret;
    }

    /// <summary>
    /// 获取lua的全局解释器
    /// </summary>
    public static ILuaState GlobalLuaState
    {
        get
        {
            // After DestroyGlobalLua, the next read creates a fresh state that has no libraries
            // until CreateLuaStateAndOpenAllLib runs again.
            if (m_GlobalLuaState == null)
            {
                m_GlobalLuaState = LuaAPI.NewState();
            }
            return m_GlobalLuaState;
        }
    }
    
    /// <summary>
    /// 创建一个lua解释器并且挂载相关的库
    /// </summary>
    public static void CreateLuaStateAndOpenAllLib()
    {
        // The interpreter's log and error output are routed to Unity's console.
        ULDebug.Log = Debug.Log;
        ULDebug.LogError = Debug.LogError;
        GlobalLuaState.L_OpenLibs();
        
        
        NameFuncPair[] fs = {
		    new NameFuncPair(LIB_NAME, OpenLib),
			new NameFuncPair("gameui", GameUI_forlua.OpenLib),
            new NameFuncPair("entity", Entity_forlua.OpenLib),
            new NameFuncPair("item", Item_forlua.OpenLib),
			new NameFuncPair("camera", CameraSystem_forlua.OpenLib),
            new NameFuncPair("opera", OperaSystem_forlua.OpenLib),
		    new NameFuncPair("effect", EffectManager_forlua.OpenLib),
            new NameFuncPair("guide", NewPlayerGuide_forlua.OpenLib),
            new NameFuncPair("net", Network_forlua.OpenLib),
            new NameFuncPair("game_npc",ServerScript.GameNpcScript.OpenLib),
		};
        
        // L_RequireF with true calls each opener, stores the returned module table in
        // package.loaded and as a global of the same name, and leaves a copy on the stack; the Pop
        // keeps the stack balanced after each module.
        for (int i = 0; i < fs.Length; ++i)
        {
            GlobalLuaState.L_RequireF(fs[i].Name, fs[i].Func, true);
            GlobalLuaState.Pop(1);
        }
    }
    
    /// <summary>
    /// 销毁lua解释器
    /// </summary>
    public static void DestroyGlobalLua()
    {
        // Only the reference is dropped; scripts must be loaded again with LoadAllScript, and
        // libraries reopened, before the state is used again.
        m_ScriptList.Clear();
        m_GlobalLuaState = null;
    }

    /// <summary>
    /// 向某个lua状态机内部设置一个全局值
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    /// <param name="luaState">Lua state.</param>
    /// <param name="name">Name.</param>
    /// <param name="t">T</param>
    public static void LuaSetGlobal<T>(ILuaState luaState, string name, T t)
    {
        // A null or empty name, or a null reference value, leaves the globals unchanged; for value
        // types t is never null.
        if (string.IsNullOrEmpty(name) || t == null) {
            return;
        }
        
        try {
            Type type = typeof(T);
            
            // Types are matched exactly, so a long or a nullable int, for example, falls through
            // to the final else and nothing is set.
            if (typeof(bool) == type) {
                var bool_val = (bool)(object)t;
                luaState.PushBoolean(bool_val);                
            }
            else if (typeof(int) == type)
            {
                var int_val = (int)(object)t;
                luaState.PushInteger(int_val);
            }
            else if (typeof(uint) == type)
            {
                var uint_val = (uint)(object)t;
                luaState.PushUnsigned(uint_val); 
            }
            else if (typeof(UInt64) == type)
            {
                var uint64_val = (UInt64)(object)t;
                luaState.PushUInt64(uint64_val); 
            }
            else if (typeof(float) == type)
            {                
                var float_val = (float)(object)t;
                luaState.PushNumber(float_val);
            }
            else if (typeof(double) == type)
            {                
                var double_val = (double)(object)t;
                luaState.PushNumber(double_val);
            }
            else if (typeof(string) == type)
            {                
                var str_val = (string)(object)t;
                luaState.PushString(str_val);                
            }
            else
            {
                // Returning before SetGlobal matters here: nothing was pushed, so SetGlobal would
                // otherwise consume an unrelated stack value.
                return;
            }
            luaState.SetGlobal(name);
        }catch(System.Exception) {            
            return ;
        }
    }    

    /// <summary>
    /// The delay is pushed as the single value passed out by the yield, so whoever resumes the
    /// coroutine receives the milliseconds to wait; for example, Sleep(500) yields 500.
    /// </summary>
    public static int LuaCoroutineSleep(ILuaState luaState, int miliseconds)
    {
        luaState.PushInteger(miliseconds);
        return luaState.Yield(1);
    }


    /// <summary>
    /// Builds the util module table from three functions and returns 1, so Lua takes that table as
    /// the module value.
    /// </summary>
    private static int OpenLib(ILuaState luaState)
    {
        var reg = new NameFuncPair[] 
        {
            new NameFuncPair("Sleep", lua_Sleep), 
            new NameFuncPair("UInt64IsZero", lua_UInt64IsZero),
            new NameFuncPair("Exit", lua_Exit),
        };
        
        luaState.L_NewLib(reg);
        
        return 1;
    }

    private static int lua_Sleep(ILuaState luaState)
    {
        // L_CheckInteger raises a Lua error when argument 1 is not an integer.
        int miliseconds = luaState.L_CheckInteger(1);
        // A negative delay returns no results and does not yield; a missing or mismatched
        // CSharpCoroutine global below has the same effect.
        if (miliseconds < 0)
        {
            return 0;
        }
        luaState.GetGlobal("CSharpCoroutine");
        // Anything stored in the global other than a UniLuaCSharpCoroutine leaves co null.
        var co = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (co == null)
        {
            return 0;
        }
        return LuaCoroutineSleep(luaState, miliseconds);
    }

    private static int lua_UInt64IsZero(ILuaState luaState)
    {
        var int64Val = luaState.L_CheckUInt64(1);
        luaState.PushBoolean(0 == int64Val);
        return 1;
    }
    
    
    private static int lua_TriggerGlobalEvent(ILuaState luaState)
    {        
        return 0;
    }
    
    private static int lua_TriggerEntityEvent(ILuaState luaState)
    {
        return 0;
    }
    
    
    /// <summary>
    /// Stops the C# coroutine first, then yields with a delay of 0 so the running Lua code is
    /// suspended at once; without the coroutine global it returns nothing and the script simply
    /// continues.
    /// </summary>
    private static int lua_Exit(ILuaState luaState)
    {
        luaState.GetGlobal("CSharpCoroutine");
        var co = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (co != null)
        {
            co.Stop();
            return LuaCoroutineSleep(luaState, 0);     
        }
        return 0;
    }
    

    //! 根据类型从luastate里取数据 
    public static object LuaStackVariableToValue(Type value_type, ILuaState luaState, int val_idx) {
        // A missing or nil stack slot returns null, which LuaStackTableToObject treats as "leave
        // this field unchanged".
        if (null == value_type
             || luaState.IsNoneOrNil(val_idx)) {
            return null;
        }
        
        // Booleans use ToBoolean, so any Lua value other than nil or false gives true; the other
        // types use L_Check functions, which raise a Lua error on a mismatched value.
        if (typeof(bool) == value_type ) {            
            return luaState.ToBoolean(val_idx);
        }else if (typeof(int) == value_type ) {            
            return luaState.L_CheckInteger(val_idx);
        }else if (typeof(uint) == value_type ) {            
            return luaState.L_CheckUnsigned(val_idx);
        }else if (typeof(string) == value_type ) {               
            return luaState.L_CheckString(val_idx);
        }else if (typeof(short) == value_type ) {               
            // Narrow integer types are read as int or uint and then cast down.
            return (short)luaState.L_CheckInteger(val_idx);
        }else if (typeof(ushort) == value_type ) {               
            return (ushort)luaState.L_CheckUnsigned(val_idx);
        }else if (typeof(sbyte) == value_type ) {               
            return (sbyte)luaState.L_CheckInteger(val_idx);
        }else if (typeof(byte) == value_type ) {               
            return (byte)luaState.L_CheckInteger(val_idx);
        }else if (typeof(float) == value_type ) {               
            return (float)luaState.L_CheckNumber(val_idx);
        }else if (typeof(double) == value_type ) {               
            return (double)luaState.L_CheckNumber(val_idx);
        }else if (typeof(Int64) == value_type ) {               
            // Int64 is read through the unsigned 64-bit accessor and then cast.
            return (Int64)luaState.L_CheckUInt64(val_idx);
        }else if (typeof(UInt64) == value_type ) {               
            return (UInt64)luaState.L_CheckUInt64(val_idx);
        }
        // Any other type, including enums and classes, yields null.
        return null;
    }
    
    /// <summary>
    /// 从luatable里找到指定类型的数据
    /// </summary>
    /// <returns><c>true</c>, if table to object was stacked, <c>false</c> otherwise.</returns>
    /// <param name="type_name">类型名.</param>
    /// <param name="luaState">lua.</param>
    /// <param name="table_indx">lua表的索引.</param>
    /// <param name="obj">T 对象输出.</param>
    public static bool LuaStackTableToObject(string type_name, ILuaState luaState, int table_indx, out object obj)
    {
        obj = null;
        if (string.IsNullOrEmpty(type_name)) {
            return false;
        }
        
        if (false == luaState.IsTable(table_indx)) {
            return false;
        }
        
        // Type.GetType resolves an unqualified name only from the calling assembly and mscorlib;
        // types defined elsewhere need an assembly-qualified name.
        Type type = Type.GetType(type_name);
        if (null == type) {
            return false;
        }
        
        // CreateInstance needs a public parameterless constructor or a struct type; otherwise it
        // throws, and this method does not catch the exception.
        obj = System.Activator.CreateInstance(type);
        if (null == obj) {
            return false;
        }
        
        // Only public fields are read; properties are ignored.
        FieldInfo[] fields = type.GetFields();
        
        foreach (var field in fields) {
            
            // GetField pushes the table's value for that key, or nil when the key is absent; the
            // value is read at -1 and popped afterwards, so the stack is the same size after every
            // field.
            luaState.GetField(table_indx, field.Name);
            
            object val = LuaStackVariableToValue(field.FieldType, luaState, -1);
            // A nil entry or an unsupported field type keeps the value the constructor gave that
            // field.
            if (null != val) {
                field.SetValue(obj, val);
            }
            luaState.Pop(1);
        }
        
        return true;
    }
    
    /// <summary>
    /// 把一个数据结构对象转换为一个lua表字符串
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string ObjectToLuaString(object obj)
    {
        // obj must be non-null, because GetType on null throws; that also applies to null field
        // values and list elements reached through recursion.
        Type objType = obj.GetType();
        
        if (typeof(string) == objType) {
            // The string is placed between double quotes exactly as it is.
            return "\"" + obj + "\"";
        }
        
        if (objType.IsPrimitive) {           
            if (typeof(bool) == objType) {
                if (((bool)obj) == false){         
                    return "false";
                }else{
                    return "true";
                }
            }          
            // Other primitives use ToString; for example, 42 gives "42".
            return obj.ToString();
        }
        
        if (objType.IsEnum) {
            
            // Unboxing to int succeeds only for enums whose underlying type is int; the enum is
            // written as its numeric value.
            int val = (int)obj;
            
            return val.ToString();
        }
        
        if (objType.IsArray) {
            
            //表
            StringBuilder oldStr = new StringBuilder();            
            
            //表头
            oldStr.AppendLine("{ ");
            
            //表内容 如果是基础类型直接添加
            
            Array arr = obj as Array;
            // Each element is converted recursively and followed by " , " and a newline, so an
            // int[] of {1, 2} gives the lines "{ ", "1 , ", "2 , " and " }", a table constructor
            // with trailing separators.
            if (arr != null){        
                
                //获取数组元素类型
                Type elemType = objType.GetElementType();
                
                foreach (object val in arr){                
                    oldStr.Append(ObjectToLuaString(val));
                    oldStr.Append(" , \n");
                }
            }            
            //结束
            oldStr.AppendLine(" }\n");
            
            return oldStr.ToString();
        }else if (objType.IsGenericType) {
            
            //表
            StringBuilder oldStr = new StringBuilder();              
            
            //表头
            oldStr.AppendLine("{ ");
            
            //表内容 如果是基础类型直接添加
            
            IList list = obj as IList;
            // Only lists and dictionaries are written out; any other generic type is logged and
            // emitted as an empty table.
            IDictionary dict = obj as IDictionary;
            
            if (list != null){                
                if (list.Count > 0) {
                    foreach (var val in list) {                        
                        oldStr.Append(ObjectToLuaString(val));
                        oldStr.Append(" , \n");
                    }
                }                
            }else if (dict != null){ 
                if (dict.Count > 0) {
                    
                    foreach(DictionaryEntry kvp in dict){
                        
                        // String keys are written bare as names, so the key "hp" gives "hp = ...";
                        // keys of any other type go through ObjectToLuaString.
                        if (typeof(string) != kvp.Key.GetType()) {
                            oldStr.Append(ObjectToLuaString(kvp.Key));
                        }else {
                            oldStr.Append((string)kvp.Key);
                        }                             
                        oldStr.Append(" = ");
                        oldStr.Append(ObjectToLuaString(kvp.Value));
                        oldStr.Append(" , \n");
                    }
                }
            }else {                
                Debug.Log(objType.Name + " can't convert to lua , it is't valid generic type ");
            }
            
            //结束
            oldStr.AppendLine(" }\n");
            return oldStr.ToString();
        }else if (objType.IsLayoutSequential || objType.IsClass){
            
            //表
            StringBuilder oldStr = new StringBuilder();            
            
            // A LayerMask is written as its int mask, which matches the LayerMask case in
            // StkIdToObject.
            if (typeof(LayerMask) == objType){
                
                LayerMask lay = (LayerMask)obj;
                
                return ((int)lay).ToString();
            }else if (typeof(AnimationCurve) == objType){
                AnimationCurve lay = obj as AnimationCurve;
                // A null or keyless curve becomes "{}"; any other curve is written through
                // MyAnimationCurve, which StkIdToObject turns back into a curve with ToCurve.
                if (lay != null && lay.length > 0) {
                    MyAnimationCurve convertAnimationCurve = new MyAnimationCurve();
                    convertAnimationCurve.FromCurve(lay);
                    
                    return ObjectToLuaString(convertAnimationCurve);
                }
                return  "{}";
            }
            
            //表头
            oldStr.AppendLine("{");
            
            //所有的数据类型成员都要生成表
            if (objType.IsDefined(typeof(UniLuaTypeIdAttribute), true)) {
                
                // Types marked with UniLuaTypeIdAttribute, including through inheritance, get
                // their short type name written as __UniLuaTypeId__ ahead of their fields.
                oldStr.Append("__UniLuaTypeId__");
                oldStr.Append(" = ");
                oldStr.AppendLine("\"" + objType.Name + "\" , ");
            }
            
            // Only public instance fields are written, in reflection order, and each value is
            // converted recursively.
            FieldInfo[] members = objType.GetFields(BindingFlags.Public | BindingFlags.Instance);
            
            foreach (FieldInfo info in members) {         
                
                oldStr.Append(info.Name);
                oldStr.Append(" = ");
                oldStr.Append(ObjectToLuaString(info.GetValue(obj)));
                oldStr.Append(" , \n");
            }
            //结束
            oldStr.AppendLine("}\n");
            
            return oldStr.ToString();
        }
        
        // Types that match none of the cases above yield an empty string.
        return "";
    }
    
    //! 根据类型  从屈伸数据  转换出对应的数据
    public static void StkIdToObject(ref object obj, StkId stkId)
    {
        // Fills obj in place from a raw Lua value. obj must already hold an instance, because its
        // runtime type decides the conversion; a null stkId, a Lua nil (type tag 0) or a null obj
        // leaves obj unchanged.
        if (null == stkId) {            
            return ;
        }
        
        if (stkId.V.Tt == 0) {         
            return;
        }
        
        if (null == obj ) {
            return;
        }
        
        Type obj_type = obj.GetType();
        
        if (typeof(string) == obj_type) {
            // A Lua value that is not a string leaves the string unchanged.
            if ((int)LuaType.LUA_TSTRING == stkId.V.Tt) {

                obj = stkId.V.OValue as string;
            }
            return ;
        }
        
        if (typeof(LayerMask) == obj_type) {
            PropertyInfo p = obj_type.GetProperty("value");
            // obj holds a boxed LayerMask, so setting its value property through reflection
            // changes that box, which obj still refers to.
            p.SetValue(obj, (int)stkId.V.NValue, null);
            return ;
        }
        
        
        if (obj_type.IsPrimitive) {            
            if (typeof(bool) == obj_type) {
                // bool and the 64-bit types read the 64-bit integer slot, so bool is true when
                // that slot is nonzero; the other types cast the number slot, which truncates, so
                // 3.9 becomes 3 for an int.
                obj = (0 != stkId.V.UInt64Value);
            }else if (typeof(sbyte) == obj_type) {
                obj = (sbyte)stkId.V.NValue;
            }else if (typeof(byte) == obj_type) {
                obj = (byte)stkId.V.NValue;
            } else if (typeof(short) == obj_type)
            {
                obj = (short)stkId.V.NValue;
            }
            else if (typeof(ushort) == obj_type)
            {
                obj = (ushort)stkId.V.NValue;
            }
            else if (typeof(int) == obj_type)
            {
                obj = (int)stkId.V.NValue;
            }
            else if (typeof(uint) == obj_type)
            {
                obj = (uint)stkId.V.NValue;
            }
            else if (typeof(Int64) == obj_type)
            {
                obj = (Int64)stkId.V.UInt64Value;
            }
            else if (typeof(UInt64) == obj_type)
            {
                obj = (UInt64)stkId.V.UInt64Value;
            }
            else if (typeof(float) == obj_type)
            {
                obj = (float)stkId.V.NValue;
            }
            else if (typeof(double) == obj_type)
            {
                obj = (double)stkId.V.NValue;
            }
            
        }else if (obj_type.IsEnum) {
            
            // Enums are built from the number truncated to an int.
            obj = Enum.ToObject(obj_type, (int)stkId.V.NValue);
            
        }else if (obj_type.IsArray) {
            
            // Arrays are replaced, not filled: a non-table value, a missing table or an empty
            // table keeps the old array, and otherwise a new array of the table's length is
            // created.
            if ((int)LuaType.LUA_TTABLE != stkId.V.Tt) {
                return ;
            }
            
            LuaTable tbl = stkId.V.OValue as LuaTable;
            if (tbl == null) {
                return ;
            }
            
            int arr_len = tbl.Length;
            
            if (arr_len == 0) {
                return ;
            }
            
            Type elem_type = obj_type.GetElementType();
            
            obj = Array.CreateInstance(elem_type, arr_len);
            
            Array arr = obj as Array;
            
            // Lua indices 1..n map to array slots 0..n-1.
            for (int i = 1; i <= arr_len; ++i) {
                
                
                StkId field_v = tbl.GetInt(i);                
                // In the new array, reference-type slots are null: strings start as "", other
                // types are created from the type find_type picks, and a slot whose type cannot be
                // found stays null. Value-type slots hold their default and are filled directly.
                object arr_val = arr.GetValue(i - 1);
                
                if (null == arr_val) {        
                    if (typeof(string) == elem_type) {
                        arr_val = "";
                    }else {
                        Type temp_t = UniLuaTypeIdAttribute.find_type(obj_type.GetElementType(), field_v);
                        if (null == temp_t) {
                            continue;
                        }
                        
                        arr_val = Activator.CreateInstance(temp_t);
                    }
                }
                
                StkIdToObject(ref arr_val, field_v);
                
                arr.SetValue(arr_val, i - 1);
            }            
            
        }else if (obj_type.IsGenericType) {
            
            if ((int)LuaType.LUA_TTABLE != stkId.V.Tt) {
                return ;
            }
            
            LuaTable tbl = stkId.V.OValue as LuaTable; 
            if (null == tbl) {
                return ;
            }
            
            Type[] generic_type_list = obj_type.GetGenericArguments();
            
            if (null == generic_type_list || 0 >= generic_type_list.Length) {
                return;
            }
            
            if (obj_type.GetInterface("IDictionary") != null
                && 2 == generic_type_list.Length ) {
                //这种就是entity表 attr表
                IDictionary kvObj = obj as IDictionary;
                
                // Iteration starts from a nil key, and Next moves tblKey and tblVal to each pair
                // in turn until it returns false.
                StkId tblKey = new StkId();
                tblKey.V.Tt = (int)LuaType.LUA_TNIL;
                tblKey.V.NValue = 0;
                tblKey.V.OValue = null;
                
                StkId tblVal = new StkId();
                
                while ( tbl.Next(tblKey, tblVal) ) {
                    
                    // Each key starts as "" for string keys or as a fresh default instance
                    // otherwise, and is then filled from the Lua key.
                    object eachObj = ( typeof(string) == generic_type_list[0] ) ? "" : Activator.CreateInstance(generic_type_list[0]);
                    
                    StkIdToObject(ref eachObj, tblKey);
                    
                    Type tblValType = UniLuaTypeIdAttribute.find_type(generic_type_list[1], tblVal);
                    if (null != tblValType) {
                        object tblValObj = Activator.CreateInstance(tblValType);
                        StkIdToObject(ref tblValObj, tblVal);
                        
                        if(eachObj != null && tblValObj != null) {
                            // Assigning by index overwrites any existing entry with the same key;
                            // entries already in the dictionary are kept, and pairs whose value
                            // type cannot be resolved are skipped.
                            kvObj[eachObj] = tblValObj;
                        }
                    }
                    
                }
                
            }else if(obj_type.GetInterface("IList") != null && 1 == generic_type_list.Length) {
                //链表
                IList lstObj = obj as IList;
                
                // Items are appended, so a list that already holds entries keeps them ahead of the
                // new ones.
                int tbl_len = (int)tbl.Length;
                
                if (tbl_len <= 0) {
                    return ;
                }
                
                for (int i_val = 1; i_val <= tbl_len; ++i_val) {
                    StkId each_tblVal = tbl.GetInt(i_val);
                    if (null == each_tblVal) {
                        continue;
                    }
                    
                    object eachObj = null;
                    
                    Type temp_tp = UniLuaTypeIdAttribute.find_type(generic_type_list[0], each_tblVal);
                    
                    if (null != temp_tp) {
                        // String items start as string.Empty because Activator.CreateInstance
                        // cannot create a string.
                        eachObj = ( typeof(string) == temp_tp ) ? string.Empty : Activator.CreateInstance(temp_tp);
                        
                        StkIdToObject(ref eachObj, each_tblVal);
                        
                        lstObj.Add(eachObj);
                    }
                }
            }
            
            
        }else if (obj_type.IsLayoutSequential || obj_type.IsClass){
            
            if ((int)LuaType.LUA_TTABLE != stkId.V.Tt) {
                return ;
            }
            
            LuaTable tbl = stkId.V.OValue as LuaTable;
            
            // An AnimationCurve is read through MyAnimationCurve and rebuilt with ToCurve, the
            // reverse of what ObjectToLuaString does.
            if (typeof(AnimationCurve) == obj_type) {
                MyAnimationCurve convert_anim_curve = new MyAnimationCurve();
                object anim_obj = convert_anim_curve;
                
                ObjectFromLuaTable(ref anim_obj, tbl);
                
                obj = convert_anim_curve.ToCurve();
            }else {
                
                // Any other class or sequential struct has its public fields filled by
                // ObjectFromLuaTable.
                ObjectFromLuaTable(ref obj, tbl);
            }
        }
    }
    
    //! 根据对象名字去lua表里取对象出来
    public static void ObjectFromLuaTable(ref object obj, LuaTable luaTable)
    {
        // Fields are set through reflection on obj itself, so for a boxed struct the box that obj
        // refers to is changed.
        if (null == obj || null == luaTable ) {       
            return ;
        }
        
        Type obj_type = obj.GetType();
        
        // Generic types and non-sequential value types are left untouched here; StkIdToObject
        // handles collections itself.
        if (obj_type.IsGenericType) {          
            return;
        }
        
        if (!obj_type.IsLayoutSequential && !obj_type.IsClass) {            
            return;
        }
        
        FieldInfo[] fls = obj_type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        
        foreach (FieldInfo fi in fls) {
            // Each public instance field is looked up in the table under its exact name.
            StkId field_value = luaTable.GetStr(fi.Name);
            if (null == field_value ) {                
                // The loop stops at the first field whose lookup returns null, so that field and
                // all later ones keep their current values.
                break;
            }
            
            if (typeof(string) == fi.FieldType ) {
                // A null string field is seeded with "" so that StkIdToObject sees a string and
                // takes the string case.
                object val = fi.GetValue(obj);
                if(val == null) {
                    val = string.Empty;
                }
                
                StkIdToObject(ref val, field_value);
                fi.SetValue(obj, val);
            }

            if (fi.FieldType.IsPrimitive || fi.FieldType.IsEnum ) {
                

                object val = fi.GetValue(obj);
                StkIdToObject(ref val, field_value);
                
                fi.SetValue(obj, val);
            }else if (fi.FieldType.IsArray) {

                object val = fi.GetValue(obj);
                if (null == val) {
                    // A null array field is seeded with a one-element array only so StkIdToObject
                    // can read its element type; a non-empty table then replaces it, while an
                    // empty table leaves that one-element array in the field.
                    val = Array.CreateInstance(fi.FieldType.GetElementType(), 1);
                }
                
                StkIdToObject(ref val, field_value);
                
                fi.SetValue(obj, val);
            }else if (fi.FieldType.IsGenericType) {
                
                object val = fi.GetValue(obj);
                if (null == val) {
                    // The field's type needs a parameterless constructor, as List<T> and
                    // Dictionary<K,V> have.
                    val = Activator.CreateInstance(fi.FieldType);
                }
                
                StkIdToObject(ref val, field_value);
                
                fi.SetValue(obj, val);
                
            }else if (fi.FieldType.IsLayoutSequential || fi.FieldType.IsClass) {

                object val = fi.GetValue(obj);
                if (null == val) {
                    Type val_type = null;
                    if (fi.FieldType.IsClass) {                        
                        // For a null class field, find_type may pick a concrete type from the Lua
                        // value; otherwise the declared type is created, which needs a
                        // parameterless constructor.
                        val_type = UniLuaTypeIdAttribute.find_type(fi.FieldType, field_value);
                    }
                    
                    if (null == val_type) {
                        val_type = fi.FieldType;
                    }
                    
                    val = Activator.CreateInstance(val_type);
                }
                
                StkIdToObject(ref val, field_value);
                
                // Writing the value back matters for struct fields, because GetValue returned a
                // boxed copy and only that copy was filled.
                fi.SetValue(obj, val);
            }
        }
        
    }
    
    
}
