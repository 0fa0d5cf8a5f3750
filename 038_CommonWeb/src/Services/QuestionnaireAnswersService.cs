using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Common.Settings.Trace;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Newtonsoft.Json;

namespace Common.Web.Services
{
	/// <summary>
	/// Fetches the onboarding answers, caches the latest result and turns them into favorite tools.
	/// A user change triggers a new fetch.
	/// </summary>
	public class QuestionnaireAnswersService : IQuestionnaireAnswersService
	{
		/// <summary>
		/// A survey option counts as chosen only when its field holds exactly this value. Any other
		/// number leaves that group out.
		/// </summary>
		private const int SelectedAnswer = 1;
		private const string LocalAnswersFileName = "questionnaire.json";

		private readonly EvderiaAPIHelper _apiHelper;
		private readonly ILicenseChecker _licenseChecker;
		private readonly ICommonSettings _commonSettings;
		private readonly IDispatcher _dispatcher;
		private readonly IPathsProvider _pathsProvider;
		private readonly IDebugSettingsProvider _debugSettingsProvider;
		private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;

		// Volatile: written by the fetch (under _fetchSemaphore), read by UI and background threads
		private volatile QuestionnaireAnswers _cachedAnswers;

		public event Action<QuestionnaireAnswers> QuestionnaireChanged;

		private readonly SemaphoreSlim _fetchSemaphore = new SemaphoreSlim(1, 1);

		public QuestionnaireAnswersService(
			EvderiaAPIHelper apiHelper,
			ILicenseChecker licenseChecker,
			ICommonSettings commonSettings,
			IDispatcher dispatcher,
			IPathsProvider pathsProvider,
			IDebugSettingsProvider debugSettingsProvider,
			IFiltersAvailabilityProvider filtersAvailabilityProvider)
		{
			_apiHelper = apiHelper;
			_licenseChecker = licenseChecker;
			_commonSettings = commonSettings;
			_dispatcher = dispatcher;
			_pathsProvider = pathsProvider;
			_debugSettingsProvider = debugSettingsProvider;
			_filtersAvailabilityProvider = filtersAvailabilityProvider;

			_licenseChecker.UserChanged += OnUserChanged;
		}

		// Public API
		// ----------

		// Applies the questionnaire favorites on first activation: on the very first launch the favorite tools
		// are the built-in defaults, so the server answers replace them once; later the favorites are left untouched.
		// Safe to call on every activation - the full apply happens only once per installation or user.
		public async Task ApplyFavoritesFromAnswersAsync()
		{
			try
			{
				QuestionnaireAnswers answers = await FetchQuestionnaireAnswersAsync().FreeContext();
				if (answers == null) return;

				// A null favorites list is treated as empty, so ShouldApplyFavorites compares it
				// against the defaults rather than failing.
				IReadOnlyList<string> current = _commonSettings.GetFavoriteTools() ?? new List<string>();
				if (!ShouldApplyFavorites(_commonSettings.IsDefaultFavoriteToolsAdded, current, GetActiveTool)) return;

				// Each tool is mapped to its active variant before comparison. Distinct drops
				// duplicates that appear when two answers or two variants lead to the same tool.
				List<FilterType> wanted = MapAnswersToTools(answers)
					.Select(GetActiveTool)
					.Distinct()
					.ToList();
				// When no answer is selected the defaults are kept, and the flag is not set. A
				// later activation can still apply answers that arrive then.
				if (wanted.Count == 0) return;

				HashSet<string> existing = new HashSet<string>(current);
				HashSet<FilterType> wantedSet = new HashSet<FilterType>(wanted);
				// Existing favorites are stored as strings, so a tool counts as present only when
				// its ToString value matches exactly.
				List<FilterType> newTools = wanted.Where(tool => !existing.Contains(tool.ToString())).Distinct().ToList();
				// Only built-in defaults the answers did not ask for are removed. A favorite the
				// user added outside the defaults is never deleted here.
				List<FilterType> removedTools = FavoriteToolsDefaults.Default
					.Select(GetActiveTool)
					.Where(tool => existing.Contains(tool.ToString()) && !wantedSet.Contains(tool))
					.Distinct()
					.ToList();

				// Settings are changed on the dispatcher thread. The flag is set before any edit,
				// so a repeated call sees the apply as done.
				await _dispatcher.InvokeAsync(() =>
				{
					_commonSettings.IsDefaultFavoriteToolsAdded = true;
					foreach (FilterType tool in removedTools) _commonSettings.DeleteFavoriteTool(tool.ToString());
					// Tools are added in reverse. If AddFavoriteTool puts each one at the front,
					// the panel then shows them in the order the mapping lists them.
					for (int i = newTools.Count - 1; i >= 0; i--)
					{
						_commonSettings.AddFavoriteTool(newTools[i].ToString());
					}
				}).FreeContext();

				// The event is published only when something changed. For example, answers
				// identical to the current favorites publish nothing.
				if (newTools.Count > 0 || removedTools.Count > 0)
				{
					EventContainer.EventInstance.EventAggregator
						.GetEvent<FiltersCommandEvents.FavoriteToolsChanged>()
						.Publish(new FavoriteToolsChangedArgs(newTools, removedTools));
				}
			}
			catch (Exception ex)
			{
				// Every failure, including a network or dispatcher error, is only logged, so
				// activation never throws from here.
				Log.Warning($"Questionnaire favorites: failed to apply favorites. {ex.Message}");
			}
		}

		// Fetches the answers from API; concurrent callers wait on the semaphore and reuse
		// the fresh cache instead of firing a duplicate request.
		public async Task<QuestionnaireAnswers> FetchQuestionnaireAnswersAsync()
		{
			await _fetchSemaphore.WaitAsync().FreeContext();
			QuestionnaireAnswers result;
			try
			{
				// A local answers file in debug mode skips the server request completely.
				result = ReadLocalAnswers();
				if (result == null)
				{
					string userToken = _licenseChecker.GetUserToken();
					QuestionnaireAnswersResponse response = await _apiHelper.GetQuestionnaireAnswersAsync(userToken).FreeContext();
					// A null or unsuccessful response caches null. That clears any answers cached
					// for a previous user.
					result = (response != null && response.Success) ? response.Answers : null;
				}
				// The cache is written inside the semaphore, so two overlapping fetches cannot
				// store their results out of order.
				_cachedAnswers = result;
			}
			finally
			{
				_fetchSemaphore.Release();
			}

			// Fired outside the semaphore: subscribers may re-enter and must not deadlock
			QuestionnaireChanged?.Invoke(result);
			// A failed fetch returns null and still raises QuestionnaireChanged with null. An
			// exception from the request propagates after the semaphore is released.
			return result;
		}

		// Development aid: answers saved next to the other settings take priority
		// over the server when the debug setting UseLocalQuestionnaire is on.
		private QuestionnaireAnswers ReadLocalAnswers()
		{
			try
			{
				if (!_debugSettingsProvider.GetSettings().FeatureToggling.UseLocalQuestionnaire)
					return null;

				string path = Path.Combine(_pathsProvider.GetAppSettingsFolder(), LocalAnswersFileName);
				if (!File.Exists(path))
				{
					Log.Warning($"Questionnaire: UseLocalQuestionnaire is on, but '{path}' was not found. Using the server answers.");
					return null;
				}

				QuestionnaireAnswers answers = JsonConvert.DeserializeObject<QuestionnaireAnswers>(File.ReadAllText(path));
				Log.Info($"Questionnaire: answers loaded from '{path}' instead of the server (debug.json UseLocalQuestionnaire).");
				return answers;
			}
			catch (Exception ex)
			{
				Log.Warning($"Questionnaire: failed to read the local answers file. Using the server answers. {ex.Message}");
				return null;
			}
		}

		public QuestionnaireAnswers GetCachedAnswers()
		{
			return _cachedAnswers;
		}

		/// <summary>
		/// Static with an optional mapper so it can be called without a service instance. When no
		/// mapper is passed, each tool stands for itself.
		/// </summary>
		public static bool ShouldApplyFavorites(
			bool isDefaultFavoriteToolsAdded,
			IReadOnlyList<string> currentFavorites,
			Func<FilterType, FilterType> getActiveTool = null)
		{
			// First activation after install: favorites are still the untouched defaults, so the
			// questionnaire replaces them - regardless of whether the flag made it to disk.
			if (!isDefaultFavoriteToolsAdded) return true;

			// A selection identical to the defaults is not a deliberate choice, so it may still be replaced.
			if (getActiveTool == null) getActiveTool = tool => tool;
			IEnumerable<string> defaults = FavoriteToolsDefaults.Default.Select(tool => getActiveTool(tool).ToString());
			HashSet<string> current = new HashSet<string>(currentFavorites ?? new List<string>());
			// SetEquals ignores order and duplicates. Defaults in a rearranged order still count
			// as untouched, but one extra or missing tool blocks the apply.
			return current.SetEquals(defaults);
		}

		/// <summary>
		/// Maps a tool to the variant the filters availability provider reports as active.
		/// Comparisons use it so that a substituted variant still matches.
		/// </summary>
		private FilterType GetActiveTool(FilterType tool) => _filtersAvailabilityProvider.GetActiveFilterType(tool);

		// Maps the questionnaire answers to the tools the user should get in the favorites panel
		public static IReadOnlyList<FilterType> MapAnswersToTools(QuestionnaireAnswers answers)
		{
			// Null answers give an empty list, which makes the apply a no-op. Several selected
			// groups are concatenated in the order of the checks below, and duplicates are left
			// for the caller to remove.
			List<FilterType> tools = new List<FilterType>();
			if (answers == null) return tools;

			if (answers.MainlyEnhancements == SelectedAnswer)
			{
				tools.Add(FilterType.QuickPhotoEnhance);
				tools.Add(FilterType.ColorEnhance);
				tools.Add(FilterType.WhiteBalance);
			}
			if (answers.MainlyTravelEdit == SelectedAnswer)
			{
				tools.Add(FilterType.Orton);
				tools.Add(FilterType.Structure);
				tools.Add(FilterType.RGBCurve);
			}
			if (answers.MainlyRetouching == SelectedAnswer)
			{
				tools.Add(FilterType.Retouch);
				tools.Add(FilterType.RemoveObjects);
				tools.Add(FilterType.SeeThrough);
				tools.Add(FilterType.Skin);
				tools.Add(FilterType.PortraitRetoucher);
				tools.Add(FilterType.FlareRemover);
			}
			if (answers.MainlyCreativeEdit == SelectedAnswer)
			{
				tools.Add(FilterType.World);
				tools.Add(FilterType.BWConverter);
				tools.Add(FilterType.Sky);
				tools.Add(FilterType.Gradient);
			}
			if (answers.MainlyRestoration == SelectedAnswer)
			{
				tools.Add(FilterType.Fog);
				tools.Add(FilterType.Sharpening);
				tools.Add(FilterType.Denoiser);
			}

			return tools;
		}


		// Private
		// -------

		private void OnUserChanged(string userToken)
		{
			// Re-fetch answers for the newly logged-in user
			FetchQuestionnaireAnswersAsync().DontAwait();
		}
	}
}
