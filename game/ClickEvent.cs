/*
 * Detects double clicks by timing calls to DoubleClick with a Stopwatch: the first call starts
 * timing and returns false, and a later call returns true only if it comes between 0.05 and 0.5
 * seconds after the first.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class ClickEvent  { 

	public const double MAX_CLICK_TIME = 0.5;
	public const double MIN_CLICK_TIME = 0.05;
	private Stopwatch timer;
	
	TimeSpan maxDuration = TimeSpan.FromSeconds(MAX_CLICK_TIME);
	TimeSpan minDuration = TimeSpan.FromSeconds(MIN_CLICK_TIME);
	bool clickOnce;

	public bool _clickOnce{
		get {return clickOnce;}
		set {clickOnce = value;}
	}

	public bool DoubleClick()
	{
		if(clickOnce == false)
		{
			timer = Stopwatch.StartNew();
			clickOnce = true;
		}
		if(clickOnce == true)
		{
			if(timer.Elapsed > minDuration && timer.Elapsed < maxDuration)
			{
				clickOnce = false;
				return true;
			}
			else if(timer.Elapsed > maxDuration)
			{
				clickOnce = false;
				return false;
			}
		}
		return false;
	}
}
