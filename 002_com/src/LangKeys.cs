/*
 * Language code strings; Chinese has separate keys for Hong Kong, Taiwan and simplified, the last
 * in short zh and full zh-cn forms.
 */
using UnityEngine;

public static class LangKeys
{
	public const string Japan = "jp";
	public const string Korea = "ko";
	public const string ChinaHongKong = "zh-hk";
	public const string ChinaTaiwan = "zh-tw";
	public const string ChinaSimplified = "zh";
	public const string ChinaSimplifiedFull = "zh-cn";
    public const string Russia = "ru";
    public const string Turkey = "tr";
}
