/*
 * Extends List<T> with functional helpers: head and tail access, map, filter, folds, sorting and
 * de-duplication, plus +, - and & operators that treat lists as sequences. The helpers that
 * produce lists return a new ListX and leave the receiver unchanged. Several build on one another:
 * Clone rests on operator+, Join, Max and Min on ReduceLeft, and ReduceLeft on the recursive
 * _FoldLeft. Range is a separate float interval with random sampling and linear remapping between
 * intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListX<T> : List<T> {
    // Listをオーバーライド
    public ListX () : base () {
    }
    public ListX (IEnumerable<T> collection): base (collection) {
    }
    public ListX (System.Collections.ArrayList args) : base () {
        // Each element is cast to T as it is read, so an ArrayList holding another type throws
        // InvalidCastException.
        foreach (T v in args) this.Add (v);
    }
    /// <summary>
    /// A single T argument binds here, which Append and Cons use to make a one-element list.
    /// </summary>
    public ListX (params T[] args) : base () {
        foreach (T v in args) this.Add (v);
    }
    
    public static ListX<string> listWithSplit(string str,string sepalator = ","){
        // StringSplitOptions.None keeps empty pieces: "a,,b" gives a, an empty string and b.
        return new ListX<string>(str.Split(new string[]{sepalator},System.StringSplitOptions.None));
    }

    // 文字列の長さによる分割
    public static ListX<string> listWithSplit(string str,int length){
        // Cuts off the shortest prefix whose GetMultibyteLength reaches length*2, repeating while
        // the rest is still longer than that; a prefix never includes the last character, so a
        // remainder that can't be cut stops the loop. Whatever is left is added as the final piece
        // unless it is empty.
        string str2 = str + "";
        ListX<string> list = new ListX<string>();
        while(str2.GetMultibyteLength() > length*2){
            bool flag = false;
            for(int i=0;i<str2.Length;i++){
                string s = str2.Substring(0,i);
                if(s.GetMultibyteLength()>= length*2)
                {
                    list.Add(s);
                    str2 = str2.Substring(i);
                    flag = true;
                    break;
                }
            }
            if(!flag) break;
        }
        if(str2.Length!=0) list.Add(str2);
        return list;
    }
    
    // fromからtoまでを整数値で持つListを生成
    public static ListX<int> FromTo(int from,int to){
        ListX<int> l = new ListX<int>();
        // Both ends are included, so FromTo(2,4) gives 2, 3, 4, and from greater than to gives an
        // empty list.
        for(int i=from;i<=to;i++) l.Add(i);
        return l;
    }
    
    public int Sum(Func<T,int> filter=null){
        if(filter==null){
            // Without a filter each element's text is parsed as an int, so non-numeric elements
            // throw FormatException; an empty list sums to 0.
            filter = val=>int.Parse(val.ToString());
        }
        int sum = 0;
        foreach(var val in this){
            sum += filter(val);
        }
        return sum;
    }
    
    public T Max{
        get{
            // Numeric elements are compared as doubles and everything else by string comparison,
            // chosen by the type of the left operand. Ties keep the later element and an empty
            // list gives default(T). Example: ints 3, 10, 2 give 10, but the strings "3", "10",
            // "2" give "3".
            return ReduceLeft((a,b)=>{
                float ret = 0;
                if(a is int || a is float || a is double || a is long){
                    ret = Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
                }else{
                    ret = a.ToString().CompareTo(b.ToString());
                }
                return ret>0?a:b;
            });
        }
    }
    
    public T Min{
        get{
            // Same comparison as Max; ties here also keep the later element.
            return ReduceLeft((a,b)=>{
                float ret = 0;
                if(a is int || a is float || a is double || a is long){
                    ret = Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
                }else{
                    ret = a.ToString().CompareTo(b.ToString());
                }
                return ret<0?a:b;
            });
        }
    }
    
    // ランダムに1つ取り出す
    public T Random{
        get{
            // An empty list throws ArgumentOutOfRangeException.
            return this[Mathf.FloorToInt(UnityEngine.Random.value*this.Count)];
        }
    }
    
    /// <summary>
    /// Last and Head throw ArgumentOutOfRangeException on an empty list, as do Tail and Init, which
    /// remove from a copy.
    /// </summary>
    public T Last{
        get{
            return this[this.Count-1];
        }
    }
    
    public T Head{
        get{
            return this[0];
        }
    }
    
    public ListX<T> Tail{
        get{
            ListX<T> l = this.Clone();
            l.RemoveAt(0);
            return l;
        }
    }
    
    public ListX<T> Init{
        get{
            ListX<T> l = this.Clone();
            l.RemoveAt(l.Count-1);
            return l;
        }
    }
    
    public ListX<T> withoutNull(){
        // For a value-type T no element equals null, so this returns a plain copy.
        return this.Filter(i=>(!(i == null)));
    }
    
    public ListX<T> Take(int n){
        // n at or above Count returns a full copy rather than throwing; a negative n makes
        // GetRange throw.
        if(Count<=n) return new ListX<T>(this);
        return new ListX<T>(this.GetRange(0,n));
    }
    
    public ListX<T> TakeRight(int n){
        if(Count<=n) return new ListX<T>(this);
        return new ListX<T>(this.GetRange(Count-n,n));
    }
    
    public ListX<T> Drop(int n){
        ListX<T> l = this.Clone();
        // Unlike Take, n greater than Count throws from RemoveRange instead of clamping.
        l.RemoveRange(0,n);
        return l;
    }
    
    public ListX<T> DropRight(int n){
        ListX<T> l = this.Clone();
        l.RemoveRange(Count-n,n);
        return l;
    }
    
    public bool isEmpty(){
        return Count == 0;
    }
    
    public void ForEach(Action<T,int> function){
        int i = 0;
        foreach (var key in this) {
            function (key,i);
            i++;
        }
    }
    
    // 末尾から取り除いて再度付け加える
    public ListX<T> Invert{ get{   // 回文の判定に使える
            Func<ListX<T>,ListX<T>,ListX<T>> invert = null;
            // Moves the last element of a shrinking copy onto the result until the copy is empty,
            // so 1, 2, 3 becomes 3, 2, 1. Each step copies the list through Init and recurses
            // once, so the work is quadratic and the recursion depth equals Count.
            invert = (l1,l2)=>{
                if(l1.isEmpty()) return l2;
                l2.Add(l1.Last);
                return invert(l1.Init,l2);
            };
            return invert(this.Clone(),new ListX<T>());
        }
    }
    
    // 中身をコピーしたListXを生成する
    public ListX<T> Clone(){
        // A shallow copy: reference-type elements are shared with the original.
        return new ListX<T>() + this;
    }
    
    // フィルタリング
    public ListX<T> Filter(Func<T,bool> f){
        ListX<T> l = new ListX<T>();
        foreach (T val in this) {
            if (f (val)==true) l.Add (val);
        }
        return l;
    }
    
    public ListX<T> Append(T obj){
        return this + new ListX<T>(obj);
    }

    public T Get(int index){
        return this[index];
    }
    
    
    // 畳み込みの実験
    public Func<T,Func<Func<T,T,T>,T>> FoldLeft{
        get{
            // Curried form of _FoldLeft, called as FoldLeft(seed)(f).
            return this.ToCurry<T,Func<T,T,T>,T>(_FoldLeft);
        }
    }
    
    public T ReduceLeft(Func<T,T,T> f){
        if(Count==0) return default(T);
        if(Count==1) return this[0];
        // Uses the head as the seed and folds the rest. Example with addition over 1, 2, 3: seed
        // 1, folding 2 gives 3, folding 3 gives 6.
        return this.Clone().Tail._FoldLeft(Head,f);
    }
    
    private Func<X,Func<U,V>> ToCurry<X,U,V>(Func<X,U,V> f){
        return (x)=>{
            return (u)=>{
                return f(x,u);
            };
        };
    }
    
    /// <summary>
    /// Prepends the seed, then repeatedly replaces the first two elements with f of them until one
    /// remains, so an empty list returns the seed. Each step copies the list and recurses, so depth
    /// grows with Count.
    /// </summary>
    private T _FoldLeft(T t1,Func<T,T,T> f){
        Func<ListX<T>,T> FoldLeftIn = null;
        FoldLeftIn = (list)=>{
            if(list.Count == 1) return list.Head;
            return FoldLeftIn(new ListX<T>(f(list.Get(0),list.Get(1)))+list.Tail.Tail);
        };
        return FoldLeftIn(this.Clone().Cons(t1));
    }
    
    public ListX<string> ToStringList(){
        // A null element throws NullReferenceException here.
        return this.Map<string>((s)=>{return s.ToString();});
    }
    
    
    // 変換
    public ListX<S> Map<S>(Func<T,int,S> convertion){
        ListX<S> l = new ListX<S>();
        int i = 0;
        foreach (T val in this){
            l.Add (convertion (val,i));
            i++;
        }
        return l;
    }
    
    public ListX<S> Map<S>(Func<T,S> convertion){
        ListX<S> l = new ListX<S>();
        foreach (T val in this) l.Add (convertion (val));
        return l;
    }
    
    public ListX<S> Map<S>(Func<T,ListX<S>> convertion){
        ListX<S> l = new ListX<S>();
        // The result lists are concatenated, flattening one level.
        foreach (T val in this) l += convertion (val);
        return l;
    }
    
    // こうするかなんか使いやすいよね
    public ListX<T> SortBy(Comparison<T> compare){
        ListX<T> l2 = new ListX<T>(this);
        // List<T>.Sort is not stable, so elements that compare equal may change order.
        l2.Sort((a,b)=>compare(a,b));
        return l2;
    }
    
    public ListX<T> SortBy<S>(Func<T,S> conversion) where S : IComparable{
        ListX<T> l2 = new ListX<T>(this);
        l2.Sort((a,b)=>conversion(a).CompareTo(conversion(b)));
        return l2;
    }
    
    // これで無問題
    public ListX<T> Unique<S>(Func<T,S> UniqueKey){
        // Keeps the first element seen for each key, in the original order.
        ListX<T> res = new ListX<T>();
        ForEach(v=>{
            // A list-wide search is run for every element, so the cost is quadratic.
            if(!res.Exists(b=>UniqueKey(b).Equals(UniqueKey(v)))){
                res.Add(v);
            }
        });
        return res;
    }
    
    public ListX<Tuple<T,int>> UniqueWithCount<S>(Func<T,S> UniqueKey){
        ListX<T> l = new ListX<T>(this);
        ListX<Tuple<T,int>> unique = new ListX<Tuple<T,int>>();
        // Each pass takes the first remaining element, removes every element with the same key
        // from the working copy and records how many were removed, so the loop ends once the copy
        // is empty. Example: a, b, a gives (a,2) then (b,1).
        while(l.Count!=0){
            T current = l.Head;
            int count = this._UniqueWithCount(l,UniqueKey,current);
            unique.Add(new Tuple<T, int>(current,count));
        }
        return unique;
    }
    
    private int _UniqueWithCount<S>(ListX<T> list,Func<T,S> UniqueKey,T original){
        int prev = list.Count;
        list.RemoveAll(t=>UniqueKey(t).Equals(UniqueKey(original)));
        int current = list.Count;
        return prev-current;
    }
    
    public ListX<T> Unique(){
        return Unique(v=>v);
    }
    
    public ListX<S> FindAll<S>(Func<T,S> filter){
        ListX<S> res = new ListX<S>();
        this.ForEach(t=>{
            S s = filter(t);
            // For a value-type S the null test never fails, so every result is kept.
            if(s != null)res.Add(s);
        });
        return res;
    }
    
    public ListX<T> Cons(T obj){
        return new ListX<T>(obj) + this;
    }
    
    public override string ToString(){
        // 注意：Value型でも参照型でもC#は大丈夫
        string str = "List<"+typeof(T)+"> (";
        for(int i=0;i<Count;i++){
            str +=  " "+this[i] + ((i==Count-1)?"":",");
        }
        str += " )";
        return str;
    }
    
    public void Print(){
        Console.WriteLine(this.ToString());
    }

    public string Join(string sepalator){
        if(Count==0) return string.Empty;
        // Empty gives an empty string and a single element gives its own text; otherwise texts are
        // joined left to right, so a, b, c with "," gives a,b,c. KSParser builds its JSON output
        // with this.
        return this.ToStringList().ReduceLeft((a,b)=>a.ToString()+sepalator+b.ToString());
    }
    
    // C#はオーバーロードで演算子の定義が可能
    public static ListX<T> operator+(ListX<T> l1,ListX<T> l2){
        // Neither operand is modified; l1's elements come first.
        ListX<T> l = new ListX<T>(l1);
        foreach(T val in l2) l.Add(val);
        return l;
    }
    
    public static ListX<T> operator-(ListX<T> l1,ListX<T> l2){
        ListX<T> l = new ListX<T>();
        foreach(T val in l1){
            // Uses Contains, so equality is Equals; duplicates in l1 are kept unless the value
            // appears in l2.
            if(!l2.Contains(val)) l.Add(val);
        }
        return l;
    }
    
    // 共通部分
    public static ListX<T> operator&(ListX<T> l1,ListX<T> l2){
        // Taking from l1 whatever it has outside l2 leaves the elements of l1 that are also in l2,
        // with duplicates and order kept: 1, 2, 2, 3 & 2, 3, 4 gives 2, 2, 3.
        ListX<T> l = l1-l2;
        return l1-l;
    }
}

/// <summary>
/// Float interval; Start may exceed End, and Distance is the absolute gap between them.
/// </summary>
public class Range{
    private float _Start;
    private float _End;
    
    public Range(float start,float end){
        _Start = start;
        _End = end;
    }
    
    public float Start{
        get{
            return _Start;
        }
    }
    public float End{
        get{
            return _End;
        }
    }
    
    // 距離
    public float Distance{
        get{
            return Mathf.Abs(Start-End);
        }
    }
    
    // このレンジの値をランダムに返す
    public float RandomValue{
        get{
            float rn = UnityEngine.Random.value;
            // Interpolates linearly from Start toward End by UnityEngine.Random.value, so a
            // reversed range still yields values between its ends.
            return (End-Start)*rn + Start;
        }
    }
    
    // 自分の値に変換する
    public float ClampRange(Range range,float value){
        // Maps value linearly from range onto this one using absolute distances, with no clamping:
        // from Range(0,10) onto Range(100,200), 5 gives 150 and 15 gives 250. A source range of
        // zero distance divides by zero.
        return ((value-range.Start)/range.Distance)*Distance + Start;
    }
}
