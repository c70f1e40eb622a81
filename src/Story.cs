/*
 * Parses a mission's story text into a title, settings, timed subtitles and in-game scripted
 * lines. The text is split on "#" into title, sound flag, purpose, condition, time limit, subtitle
 * block and game-subtitle block. Everything after the title is parsed inside a try, so a bad
 * section logs an error and leaves the later fields null or zero. Game subtitles whose label
 * starts with timeleft= also add that number to EventTimes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Story {
	public string title;
	public List<SubTitle> subtitles;
	public List<GameSubTitle> gameSubtitles;
	public List<int> EventTimes;
	public bool isSoundOn;
	public string purpose;
	public int conditionType;
	public int timeleft;

	public class SubTitle{
		public string text;
		public float startTime;
		public float endTime;
		public bool isAutoTiming;
	}
	
	public class GameSubTitle{
		public string label;
		public List<Script> scripts; 
		
		public class Script{
			public string speaker;
			public string text;
			public float interval;
			public float startTimeOffset;
			
			public Script(string str){
				// Drops any text after the first "%%".
				str = str.Split(new []{"%%"}, StringSplitOptions.None)[0];
				// Lines starting with "<" keep the whole line as text with no speaker, and their
				// interval and offset stay 0.
				if(str.StartsWith("<")){	//spectatorの場合は吹き出しのみ！
					text = str;
					return;
				}
				string[] ss = str.Split("/".ToCharArray());
				speaker = ss[0];
				text =ss[1];
				// Defaults are a 3-second interval and 0 offset, so "A/Hi/5" gives interval 5 and
				// offset 0.
				interval = 3;
				startTimeOffset = 0;
				if(ss.Length>2){
					interval=float.Parse(ss[2]);
				}
				if(ss.Length>3){
					startTimeOffset=float.Parse(ss[3]);
				}
			}
		}
		
		public GameSubTitle(string label,string str){
			this.label = label;
			this.scripts = new List<Script>();
			foreach(string sc in ScreenUtil.sepalateByEnter(str)){
				scripts.Add(new Script(sc));
			}
		}
	}
	
	public Story(string str){
		ArrayList datas = ScreenUtil.devideDatas(str, "#");
		title = (string)datas[0];
		try{
			isSoundOn = ((string)datas[1]).Equals("SOUND ON");
			purpose = (string)datas[2];
			conditionType = int.Parse(((string)datas[3]).Replace("CONDITION ",string.Empty));
			timeleft = int.Parse(((string)datas[4]).Replace("TIME ",string.Empty));
			subtitles = subtitlesFromString((string)datas[5]);
			gameSubtitles = gameSubtitlesFromString((string)datas[6]);
			EventTimes = new List<int>();
			foreach(GameSubTitle g in gameSubtitles){
				if(g.label.StartsWith("timeleft=")){
					EventTimes.Add(int.Parse(g.label.Replace("timeleft=",string.Empty)));
				}
			}
		}catch{
			UnityEngine.Debug.LogError("story data [" + title + "] is broken.\n(" + str+")");
		}
	}
	
	static List<SubTitle> subtitlesFromString(string str){
		string[] datas = ScreenUtil.sepalateByEnter(str);
		List<SubTitle> subs = new List<SubTitle>();
		for (int i = 0; i < datas.Length; i++) {
			SubTitle sub = new SubTitle();
			string[] ss = datas[i].Split(new []{"/"}, StringSplitOptions.None);
			sub.text = ss[0];
			// Only the form text/start-end gets fixed times, so "Hi/1.5-4" shows from 1.5 to 4;
			// any other number of slashes selects auto timing.
			if(ss.Length == 2){
				sub.isAutoTiming = false;
				string[] times = ss[1].Split(new []{"-"}, StringSplitOptions.None);
				sub.startTime = float.Parse(times[0]);
				sub.endTime = float.Parse(times[1]);
			}else{
				sub.isAutoTiming = true;
			}
			subs.Add(sub);
		}
		return subs;
	}
	
	static List<GameSubTitle> gameSubtitlesFromString(string str){
		List<GameSubTitle> gsubs = new List<GameSubTitle>();
		ArrayList blocks = ScreenUtil.devideDatas(str,"***");
		foreach(string subs in blocks){
			string[] ss = ScreenUtil.sepalateByEnter(subs);
			// The first line of each block is its label with "start " removed; the remaining
			// non-empty lines are rejoined for GameSubTitle.
			string label = (ss[0]).Replace("start ",string.Empty);
			ss[0] = string.Empty;
			ss = ScreenUtil.arrayWithRemovingEmpty(ss);
			gsubs.Add(new GameSubTitle(label,ScreenUtil.Join(ss,Environment.NewLine)));
		}
		return gsubs;
	}
}
