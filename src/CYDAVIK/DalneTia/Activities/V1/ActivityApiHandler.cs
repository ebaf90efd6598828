using System;
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/**
	 * Calls the server's start / end / cancel activity services with the arguments built by
	 * StartActivityArgument, EndActivityArgument, CancelActivityArgument and StartUserArtArgument.
	 * The callback gets the server's reply, or null when the request failed or timed out.
	 * The dictionary forms read the scene's navigate parameters:
	 * 		cid (or id), level, pathid, member_lesson_id, pageDetail		(start)
	 * 		custom_Points, bid, member_lesson_id							(end)
	 * 		imgurl, level, pathid, member_lesson_id, pageDetail			(start from user art)
	 */
	public class ActivityApiHandler
	{
		public const string START_ACTIVITY_ENDPOINT = "user_start_activity";
		public const string END_ACTIVITY_ENDPOINT = "user_end_activity";
		public const string CANCEL_ACTIVITY_ENDPOINT = "user_cancel_activity";
		public const string START_USER_ART_ENDPOINT = "user_start_user_art";

		private const string ARGUMENTS_KEY = "arguments";
		private const string USER_ART_PATH_KEY = "imgurl";

		public void StartActivity<T>(StartActivityArgument argument, Action<T> onDone) where T : WebServicesResponse
		{
			SendRequest(START_ACTIVITY_ENDPOINT, argument.ToJSONString(), onDone);
		}

		public void StartActivity<T>(Dictionary<string, string> contextData, Action<T> onDone) where T : WebServicesResponse
		{
			string cid = GetValue(contextData, "cid");
			if (string.IsNullOrEmpty(cid))
			{
				cid = GetValue(contextData, "id");
			}

			StartActivityArgument.StartActivityArgumentsBuilder builder = new StartActivityArgument.StartActivityArgumentsBuilder(cid)
				.level(GetInt(contextData, "level"))
				.pathId(GetInt(contextData, "pathid"))
				.lessonId(GetInt(contextData, "member_lesson_id"));
			builder.m_pageDetail = GetValue(contextData, "pageDetail");

			StartActivity(builder.Build(), onDone);
		}

		public void EndActivity<T>(EndActivityArgument argument, Action<T> onDone) where T : WebServicesResponse
		{
			SendRequest(END_ACTIVITY_ENDPOINT, argument.ToJSONString(), onDone);
		}

		public void EndActivity<T>(long gameResultId, Dictionary<string, string> contextData, Action<T> onDone) where T : WebServicesResponse
		{
			int customPoints = -1;
			string customPointsValue = GetValue(contextData, "custom_Points");
			if (!string.IsNullOrEmpty(customPointsValue))
			{
				int.TryParse(customPointsValue, out customPoints);
			}

			EndActivityArgument.EndActivityArgumentsBuilder builder = new EndActivityArgument.EndActivityArgumentsBuilder(gameResultId, 0, customPoints);

			string blockId = GetValue(contextData, "bid");
			if (!string.IsNullOrEmpty(blockId))
			{
				builder.BlockId(blockId);
			}

			string memberLessonId = GetValue(contextData, "member_lesson_id");
			if (!string.IsNullOrEmpty(memberLessonId))
			{
				builder.MemberLessonId(memberLessonId);
			}

			EndActivity(builder.Build(), onDone);
		}

		public void CancelActivity<T>(long gameResultId, Dictionary<string, string> contextData, Action<T> onDone) where T : WebServicesResponse
		{
			CancelActivityArgument argument = new CancelActivityArgument.CancelActivityArgumentsBuilder(gameResultId).Build();
			SendRequest(CANCEL_ACTIVITY_ENDPOINT, argument.ToJSONString(), onDone);
		}

		public void StartJigsawFromUserArt<T>(Dictionary<string, string> contextData, Action<T> onDone) where T : WebServicesResponse
		{
			StartUserArtArgument argument = new StartUserArtArgument.StartUserArtArgumentBuilder(
				StartUserArtArgument.StartUserArtActivityType.jigsaw,
				GetValue(contextData, USER_ART_PATH_KEY),
				GetInt(contextData, "level"),
				GetInt(contextData, "pathid"),
				GetInt(contextData, "member_lesson_id"),
				GetValue(contextData, "pageDetail")).Build();

			SendRequest(START_USER_ART_ENDPOINT, argument.ToJSONString(), onDone);
		}

		private void SendRequest<T>(string endpoint, string arguments, Action<T> onDone) where T : WebServicesResponse
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(ARGUMENTS_KEY, arguments);

			bool answered = false;
			Action<T> onComplete = (T response) =>
			{
				if (answered)
				{
					return;
				}
				answered = true;
				if (onDone != null)
				{
					onDone(response);
				}
			};
			Action onFailure = () =>
			{
				Debug.LogError("ActivityApiHandler: request " + endpoint + " failed.");
				onComplete(null);
			};
			Action onTimeout = () =>
			{
				Debug.LogError("ActivityApiHandler: request " + endpoint + " timed out.");
				onComplete(null);
			};

			WebServicesWrapper.instance.ApiRequestWithEndpoint<T>(endpoint, postData, onComplete, onFailure, onTimeout);
		}

		private static string GetValue(Dictionary<string, string> contextData, string key)
		{
			string value;
			if (contextData != null && contextData.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		private static int GetInt(Dictionary<string, string> contextData, string key)
		{
			int value;
			if (int.TryParse(GetValue(contextData, key), out value))
			{
				return value;
			}
			return 0;
		}
	}
}
