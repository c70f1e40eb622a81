/*
 * Converts between a compact JSON-like text, a tree of PSValue nodes and plain C# objects. Parse
 * runs a recursive descent over a string passed by ref: PSValue.Parse looks at the first
 * character, strips an opening bracket or quote and hands off to PSObject, PSArray or PSConst,
 * each of which consumes its own text and leaves the rest for its caller. ParseObj goes the other
 * way, reading public settable properties by reflection; ToJsonString writes a tree back out, and
 * ToObject fills a new instance's properties from an object node. Scalars stay as raw text in
 * PSConst and are converted only when a typed getter asks for them.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

public class KSParser{
    public static PSValue Parse(string str){
        // Pop ends a quoted string at the first double quote and knows no escapes, so each
        // backslash-escaped quote is turned into an apostrophe first; a string ToJsonString wrote
        // with an embedded quote therefore comes back with an apostrophe in its place. Whitespace
        // between tokens is never skipped, so the text must be in the compact form ToJsonString
        // produces.
        str = str.Replace("\\\"", "'");
        return PSValue.Parse(ref str);
    }
    
    public static PSValue ParseObj(object obj){
        return PSValue.ParseObj(obj);
    }
    
    // 指定終了文字を見つけるまで文字列をポップする
    private static string Pop(ref string nowString,bool isString){
        int i = 0;
        string s = nowString;
        for(;nowString.Length>i;i++){
            if(isString){
                if(nowString[i].Equals('"')) break;
            }else{
                if(nowString[i].Equals('}') || nowString[i].Equals(']') || nowString[i].Equals(',')) break;
            }
        }
        if(i>=nowString.Length){
            nowString = string.Empty;
            return s;
        }
        s = nowString.Substring(0,i);
        if(nowString[i].Equals('"')){
            nowString = nowString.Substring(i+1,nowString.Length-i-1);
        }else{
            nowString = nowString.Substring(i,nowString.Length-i);
        }
        return s;
    }
    
    /// <summary>
    /// Leaf node holding the token text exactly as parsed; isString records whether it was quoted,
    /// which decides whether ToJsonString wraps it in quotes again.
    /// </summary>
    public class PSConst : PSValue{

        public string data;
        public bool isString;
        public PSConst(string str,bool isString){
            data = str;
            this.isString = isString;
        }

        /// <summary>
        /// Builds a new unquoted node on each access; its data is the literal null, which ToString
        /// maps to a C# null.
        /// </summary>
        public static PSConst Null{
            get{
                return new PSConst("null",false);
            }
        }

        public override string ToJsonString(){
            // A quoted node whose text is the literal null has a null ToString, so it is written
            // as an empty quoted string rather than as null.
            if(isString) return "\"" + (ToString() ?? "").Replace("\"","\\\"") + "\"";
            return ToString() ?? "null";
        }

        public override string ToString(){
            // Ideographic spaces (U+3000) become ordinary spaces and the bare text null becomes a
            // C# null; ToVector3, ToQuaternion and ToBool see the text after both rules, while
            // ToInt and ToFloat read data directly.
            string str = data.Replace("　"," ");
            if(str=="null") return null;
            return str;
        }

        public override Vector3 ToVector3(){
            return ToString().ToVector3();
        }
        public override Quaternion ToQuaternion(){
            return ToString().ToQuaterion();
        }

        public override bool ToBool(){
            return ToString().ToBool();
        }

        public override int ToInt(){
            // int.Parse is tried first; when it fails, for example on 2.6, the text is read as an
            // invariant-culture float and rounded, giving 3. Text that is neither throws from
            // float.Parse.
            try{return int.Parse(data.ToString());}catch{}
            return Mathf.RoundToInt(float.Parse(data.ToString(),System.Globalization.CultureInfo.InvariantCulture));
        }

        public override float ToFloat(){
            // Reads the raw data rather than ToString, so the literal null reaches float.Parse and
            // throws a FormatException.
            return float.Parse(data.ToString(),System.Globalization.CultureInfo.InvariantCulture);
        }
        
        public static new PSConst Parse(ref string nowString,bool isString){
            // For a quoted value the caller has already removed the opening quote; Pop removes the
            // closing one.
            PSConst psconst = new PSConst(Pop(ref nowString,isString),isString);
            return psconst;
        }
        
        public static new PSConst ParseObj(object obj){
            // Vector3 and Quaternion keep the text of their ToJsonString extension and Vector2 is
            // stored as x|y; all three are flagged as strings so they are quoted in JSON.
            if(obj is string) return new PSConst((string)obj,true);
            if(obj is int) return new PSConst(obj.ToString(),false);
            // Floats are written with the invariant culture, so the decimal separator is always '.'.
            if(obj is float) return new PSConst(((float)obj).ToString(System.Globalization.CultureInfo.InvariantCulture),false);
            if(obj is bool) return new PSConst(((bool)obj)?"true":"false",false);
            if(obj is Quaternion) return new PSConst(((Quaternion)obj).ToJsonString(),true);
            if(obj is Vector3) return new PSConst(((Vector3)obj).ToJsonString(),true);
            if(obj is Vector2) return new PSConst(((Vector2)obj).x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + ((Vector2)obj).y.ToString(System.Globalization.CultureInfo.InvariantCulture),true);
            // PSValue.ParseObj forwards only the types tested above, so this throw is reached only
            // by direct calls with another type.
            throw new ArgumentException("this is not constant value!");
        }
    }
    
    /// <summary>
    /// Object node mapping each key to a child node; the Dictionary rejects duplicate keys, so both
    /// Parse and the Add overloads throw ArgumentException when a key repeats.
    /// </summary>
    public class PSObject : PSValue{
        public Dictionary<string,PSValue> dictionary;

        public PSObject(){
            dictionary = new Dictionary<string, PSValue>();
        }

        public override PSValue Get(string key){
            // A missing key is logged as a warning and null is returned instead of an exception,
            // so callers that chain Get calls must check for null.
            try{
                return dictionary[key];
            }catch{
                Debug.LogWarning("[KSParser] the key '" + key + "' is not in dictionary.");
            }
            return null;
        }

        /// <summary>
        /// An empty dictionary yields {} because Join returns an empty string for an empty list.
        /// Keys are written between quotes exactly as they are.
        /// </summary>
        public override string ToJsonString(){
            ListX<string> list = new ListX<string>();
            foreach(string key in dictionary.Keys){
                PSValue value = dictionary[key];
                list.Add("\"" + key + "\":" + value.ToJsonString());
            }
            return "{" + list.Join(",") + "}";
        }

        /// <summary>
        /// Assigns each entry to the public property of the same name on obj, skipping keys with no
        /// such property. Each property type has its own conversion; a failed conversion logs an
        /// error and leaves that property unchanged instead of stopping the loop, so a partly
        /// filled object can come back. int properties use int.Parse on the text, with none of the
        /// float fallback that ToInt has.
        /// </summary>
        private object _ToObject(object obj,Type type){
            foreach(var kv in dictionary){
                PropertyInfo pinfo = type.GetProperty(kv.Key);
                if(pinfo==null) continue;
                    if(pinfo.PropertyType==typeof(int)){
                        try{
                            pinfo.SetValue(obj,int.Parse(kv.Value.ToString()),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "int" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(bool)){
                        try{
                            pinfo.SetValue(obj,kv.Value.ToString().ToBool(),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "bool" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(float)){
                        try{
                            pinfo.SetValue(obj,float.Parse(kv.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "float" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(string)){
                        try{
                            // For an object or array node ToString returns its JSON text, and for
                            // the literal null it returns null, so a string property can receive
                            // either.
                            pinfo.SetValue(obj,kv.Value.ToString(),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "string" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(Quaternion)){
                        try{
                            pinfo.SetValue(obj,kv.Value.ToString().ToQuaterion(),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "Quaternion" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(Vector3)){
                        try{
                            pinfo.SetValue(obj,kv.Value.ToString().ToVector3(),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "Vector3" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(PSValue)){
                        try{
                            // PSValue-typed properties receive the node itself, unconverted.
                            pinfo.SetValue(obj,kv.Value,null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "PSValue" + ")");
                        }
                    }else if(pinfo.PropertyType==typeof(Vector2)){
                        try{
                            pinfo.SetValue(obj,kv.Value.ToString().ToVector2(),null);
                        }catch{
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has different type (expected " + "Vector2" + ")");
                        }
                    }else if(pinfo.PropertyType.Name.StartsWith("ListX")){
                        // Array
                        Type type2 = Type.GetType(pinfo.PropertyType.GetGenericArguments()[0].FullName);
                        // Type.GetType with a name that is not assembly-qualified searches only
                        // the calling assembly and mscorlib, so an element type from another
                        // assembly resolves to null here.
                        if(type2==null){
                            Debug.LogError("[KSParser] property (" + kv.Key + ") has invalid generic name : "+Type.GetType(pinfo.PropertyType.GetGenericArguments()[0].FullName));
                        }else{
                            try{
                                // The node must be a PSArray; string, int and float elements are
                                // converted directly, and any other element type must come from
                                // object nodes, each of which becomes a new instance of that type.
                                pinfo.SetValue(obj,((PSArray)kv.Value).ToArray(type2,pinfo.PropertyType),null);
                            }catch(Exception e){
                                Debug.LogError(e.ToString());
                                Debug.LogError("[KSParser] property (" + kv.Key + ") is Not PSArray : " + kv.Value.ToJsonString() + "(type:"  + kv.Value.GetType() + ")");
                            }
                        }
                    }else{
                        try{
                            // Any other property type is treated as a nested object and filled
                            // recursively.
                            pinfo.SetValue(obj,((PSObject)kv.Value).ToObject(pinfo.PropertyType),null);
                        }catch{
                            // A literal null value fails the PSObject cast but has a null
                            // ToString, so it is skipped silently and the property keeps its
                            // current value; for example {"child":null} logs nothing.
                            if(kv.Value.ToString()!=null) Debug.LogError("[KSParser] property (" + kv.Key + ") is Not PSObject : " + kv.Value.ToJsonString() + "(type:"  + kv.Value.GetType() + ")");
                        }
                    }

            }
            return obj;
        }

        public object ToObject(Type type){
            // Activator.CreateInstance needs a parameterless constructor on type.
            object obj =Activator.CreateInstance(type);
            return _ToObject(obj,type);
        }
        
        // To Typed Object
        public override T ToObject<T>(){
            // For a value type, default(T) is non-null once boxed and is used as the starting
            // value; for a reference type a new instance is created. A struct is boxed once when
            // passed in, that same box is filled and returned, so the property writes survive the
            // final unboxing cast.
            T obj = (default(T)!=null)?default(T):Activator.CreateInstance<T>();
            return (T)_ToObject(obj,typeof(T));
        }
        
        /// <summary>
        /// Each Add throws ArgumentException if the key is already present. Numbers and bools are
        /// stored unquoted; strings, Vector3 and Quaternion are stored as quoted text.
        /// </summary>
        public void Add(string key,int value){
            dictionary.Add(key,new PSConst(value.ToString(),false));
        }
        public void Add(string key,bool value){
            dictionary.Add(key,new PSConst((value==true)?"true":"false",false));
        }
        public void Add(string key,float value){
            // The invariant culture keeps the decimal separator as '.', which ToFloat and the
            // float property branch of _ToObject expect.
            dictionary.Add(key,new PSConst(value.ToString(System.Globalization.CultureInfo.InvariantCulture),false));
        }
        public void Add(string key,string value){
            dictionary.Add(key,new PSConst(value,true));
        }
        public void Add(string key,Vector3 value){
            dictionary.Add(key,new PSConst(value.ToJsonString(),true));
        }
        public void Add(string key,Quaternion value){
            dictionary.Add(key,new PSConst(value.ToJsonString(),true));
        }
        public void Add(string key,PSValue value){
            dictionary.Add(key,value);
        }
        
        
        /// <summary>
        /// Expects the opening brace to have been consumed by PSValue.Parse. Each pass drops the
        /// key's opening quote, reads the key up to its closing quote, drops the colon and parses
        /// the value recursively; the delimiter left in front then decides whether to loop or stop.
        /// Example: from "a":1,"b":"x"} it reads key a and value 1, sees the comma, reads b and x,
        /// and consumes the final brace.
        /// </summary>
        public static new PSObject Parse(ref string nowString){
            PSObject psobj = new PSObject();
            if(nowString.StartsWith("}")){
                nowString = nowString.Substring(1);
                return psobj;
            }
            while(true){
                // The character dropped here is taken to be the key's opening quote without being
                // checked; on an empty remainder Substring(1) throws ArgumentOutOfRangeException.
                nowString = nowString.Substring(1);
                string key = PSConst.Parse(ref nowString,true).data;
                nowString = nowString.Substring(1);
                var val = PSValue.Parse(ref nowString);
                psobj.dictionary.Add(key,val);
                
                if(nowString.StartsWith(",")){
                    nowString = nowString.Substring(1);
                    continue;
                }else if(nowString.StartsWith("}")){
                    nowString = nowString.Substring(1);
                    break;
                }else{
                    // Any other character ends the object early: the entries read so far are
                    // returned and the unexpected text stays in nowString.
                    Debug.LogError("[Parse Error] " + nowString);
                    break;
                }
            }
            return psobj;
        }
        
        /// <summary>
        /// Takes only public properties with a public setter, so each one can be written back by
        /// ToObject. Each value is converted recursively; a property whose getter or conversion
        /// throws is logged as a warning and left out.
        /// </summary>
        public static new PSObject ParseObj(object obj){
            PSObject psobj = new PSObject();
            PropertyInfo[] plist = obj.GetType().GetProperties();
            foreach(PropertyInfo pinfo in plist){
                if(pinfo.GetSetMethod()==null){
                    continue;
                }
                try{
                    psobj.dictionary.Add(pinfo.Name,PSValue.ParseObj(pinfo.GetValue(obj,null)));
                }catch(Exception e){
                    Debug.LogWarning("[KSParser] error ( "+pinfo.Name+") " + e.ToString());
                }
            }
            return psobj;
        }
    }
    
    /// <summary>
    /// Array node; ToArray() returns the backing list itself, so changes made to that list change
    /// this node.
    /// </summary>
    public class PSArray : PSValue{
        public ListX<PSValue> array;

        public PSArray(){
            array = new ListX<PSValue>();
        }

        public PSArray(ListX<string> args){
            // Every string becomes a quoted constant.
            array = args.Map((s)=>{return (PSValue)new PSConst(s,true);});
        }
        
        public PSArray(PSValue[] args){
            array = new ListX<PSValue>(args);
        }
        
        public override string ToJsonString(){
            // An empty array yields [] since Join returns an empty string for no elements.
            return "[" + array.Map((o)=>{return ((PSValue)o).ToJsonString();}).Join(",") + "]";
        }
        
        public override PSValue Get(int index){
            // Throws ArgumentOutOfRangeException for an index outside 0..Count-1, unlike the base
            // Get, which logs and returns null.
            return array[index];
        }
        
        public override ListX<PSValue> ToArray(){
            return array;
        }

        /// <summary>
        /// Builds a list of the runtime type listXtype and fills it through its Add method found by
        /// reflection, since the element type is known only as a Type. Elements of types other than
        /// string, int and float must be object nodes; a cast failure throws to the caller, which
        /// in _ToObject is logged.
        /// </summary>
        public object ToArray(Type type,Type listXtype){
            object list = Activator.CreateInstance(listXtype);
            this._ToArray(type,(arr,i)=>{ arr.Add(((PSObject)array[i]).ToObject(type));}).ForEach((obj)=>{
                listXtype.GetMethod("Add").Invoke(list,new object[]{obj});
            });
            return list;
        }
        
        public override ListX<T> ToPrimeArray<T>(){
            // Only string, int and float are supported; for any other T the first element throws
            // InvalidCastException, though an empty array still returns an empty list. Example:
            // ToPrimeArray<int> on ["1","2.6"] gives 1 and 3 through ToInt's rounding.
            return this._ToArray(typeof(T),(a,i)=>{throw new InvalidCastException();}).Map<T>((obj)=>{return (T)obj;});
        }
        
        public override ListX<T> ToArray<T>(){
            // For types other than string, int and float each element must override ToObject<T>,
            // which only object nodes do; constants and arrays throw InvalidCastException from the
            // base class.
            return this._ToArray(typeof(T),(arr,i)=>{arr.Add((object)array[i].ToObject<T>());}).Map<T>(arv<T>);
        }
        
        private static T arv<T>(object obj){
            return (T)obj;
        }
        
        /// <summary>
        /// The per-element conversion is chosen once from type and then run for each index in
        /// order. For other types the callback receives the accumulator and the index and must add
        /// to arr itself or throw.
        /// </summary>
        private ListX<object> _ToArray(Type type,System.Action<ListX<object>,int> exception){
            ListX<object> arr = new ListX<object>();
            Action<int> action;
            if(type==typeof(string)){
                action = (i)=>{
                    arr.Add(array[i].ToString());
                };
            }else if(type==typeof(int)){
                action = (i)=>{
                    arr.Add(array[i].ToInt());
                };
            }else if(type==typeof(float)){
                action = (i)=>{
                    arr.Add(array[i].ToFloat());
                };
            }else{
                action = (i)=>{
                    exception(arr,i);
                };
            }
            for(int i=0;i<array.Count;i++){
                action(i);
            }
            return arr;
        }
        
        public int Length{
            get{
                return array.Count;
            }
        }
        
        /// <summary>
        /// Expects the opening bracket to have been consumed. Values are parsed one after another
        /// until a closing bracket; as in PSObject.Parse, an unexpected character stops the loop
        /// and returns the elements read so far.
        /// </summary>
        public static new PSArray Parse(ref string nowString){
            PSArray psobj = new PSArray();
            if(nowString.StartsWith("]")){
                nowString = nowString.Substring(1);
                return psobj;
            }
            while(true){
                var val = PSValue.Parse(ref nowString);
                psobj.array.Add(val);
                if(nowString.StartsWith(",")){
                    nowString = nowString.Substring(1);
                    continue;
                }else if(nowString.StartsWith("]")){
                    nowString = nowString.Substring(1);
                    break;
                }else{
                    Debug.LogError("[Parse Error]");
                    break;
                }
            }
            return psobj;
        }
        public static new PSArray ParseObj(object[] obj){
            PSArray psarr = new PSArray();
            // A null input, which PSValue.ParseObj passes after a failed list conversion, gives an
            // empty array.
            if(obj==null) return psarr;
            foreach(var a in obj){
                // Each element goes through PSValue.ParseObj, since ParseObj(object[]) does not
                // accept a single object.
                psarr.array.Add(ParseObj(a));
            }
            return psarr;
        }
    }
    
    /// <summary>
    /// Base node. Each typed getter throws InvalidCastException unless a subclass overrides it, and
    /// each Get logs an error and returns null, so asking a node for the wrong shape either throws
    /// or yields null.
    /// </summary>
    public class PSValue{
        public PSValue(){
        }

        public virtual Vector3 ToVector3(){
            throw new InvalidCastException("This is not Vector3");
        }

        public virtual bool ToBool(){
            throw new InvalidCastException("This is not Bool");
        }

        public virtual Quaternion ToQuaternion(){
            throw new InvalidCastException("This is not Quaternion");
        }

        public virtual int ToInt(){
            throw new InvalidCastException("This is not Integer");
        }

        public virtual float ToFloat(){
            throw new InvalidCastException("This is not Float");
        }
        
        public virtual ListX<PSValue> ToArray(){
            throw new InvalidCastException("This is not Array");
        }
        
        public virtual ListX<T> ToPrimeArray<T>(){
            throw new InvalidCastException("This is not Array");
        }

        public virtual ListX<T> ToArray<T>() where T : new(){
            throw new InvalidCastException("This is not Array");
        }
        
        public virtual T ToObject<T>() where T : new(){
            throw new InvalidCastException("This is not Object");
        }

        public virtual PSValue Get(string key){
            Debug.LogError("There is no " + key);
            return null;
        }

        public virtual PSValue Get(int index){
            Debug.LogError("There is no index of " + index);
            return null;
        }

        public virtual string ToJsonString(){
            return string.Empty;
        }
        
        public override string ToString(){
            // Object and array nodes get their string form from here as JSON text, which is what
            // _ToObject assigns to string properties.
            return ToJsonString();
        }

        /// <summary>
        /// Chooses the node type from the first character, consuming [, { or the opening quote
        /// before delegating; anything else, such as numbers, true, false or null, is read as a
        /// bare constant up to the next delimiter.
        /// </summary>
        public static PSValue Parse(ref string nowString){
            if(nowString.StartsWith("[")){
                nowString = nowString.Substring(1);
                return PSArray.Parse(ref nowString);
            }else if(nowString.StartsWith("{")){
                nowString = nowString.Substring(1);
                return PSObject.Parse(ref nowString);
            }else if(nowString.StartsWith("\"")){
                nowString = nowString.Substring(1);
                return PSConst.Parse(ref nowString,true);
            }else{
                return PSConst.Parse(ref nowString,false);
            }
        }



        public static PSValue ParseObj(object obj){
            // A null input becomes the unquoted literal null, so it is written back as JSON null.
            if(obj==null) return PSConst.Null;
            // 定数だったら数字入れて
            if(obj is string || obj is int || obj is float || obj is Quaternion || obj is Vector3 || obj is Vector2 || obj is bool) return PSConst.ParseObj(obj);
            // リストだったら
            if(obj.GetType().ToString().StartsWith("ListX")){
                // The runtime type name of a ListX instance starts with ListX`1, which is how
                // lists are recognised here; the inherited List<T>.ToArray returns a T[].
                MethodInfo m = obj.GetType().GetMethod("ToArray");
                try{
                    if(obj.GetType().ToString().Contains("System.Int")){
                        int[] obj2 = (int[])m.Invoke(obj,null);
                        return ParseObj(obj2);
                    }
                    // Array covariance lets a reference-type array such as string[] be cast to
                    // object[]; a value-type array such as float[] throws InvalidCastException,
                    // which is logged and turned into an empty array below.
                    object[] obj3 = (object[])m.Invoke(obj,null);
                    return PSArray.ParseObj(obj3);
                }catch(InvalidCastException e){
                    Debug.LogError("[KSParser] this is not 'Object' ListX. (maybe float or double?) :[" + obj.GetType().ToString() + "] Error:" + e.ToString());
                }
                return PSArray.ParseObj(null);
            }
            // それ以外
            return PSObject.ParseObj(obj);
        }
    }

}
