/*
 * Hosts one prefab-built UI element as a child of this object and keeps its per-setting values as
 * a serialized byte blob. On enable, Initialize fetches the builder service and loads or resets
 * Data from rawData. CreateInstance then clones the prefab named by id, and ApplySettings pushes
 * each stored value into the matching setting component by reflection. Editors change values
 * through Data and must call SaveData to write them back; TrimData and ClearData save on their
 * own. exposedSettings names settings an enclosing UIElementPrefab may surface, and UpdateElement
 * clears it when switching prefabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sticky.Utils;
using Sticky.Utils.Serialization;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	/// <summary>
	/// OnEnable and OnDestroy also run in the editor, so the child instance is built and torn down
	/// outside play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class UIElement : MonoBehaviour
	{
		private const HideFlags HIDEFLAGS = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable | HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor;
		private const HideFlags DEBUGHIDEFLAGS = HideFlags.None;
		
		/// <summary>
		/// Prefab id to build, matched against UIElementPrefab.Id; empty means no instance is
		/// built.
		/// </summary>
		[SerializeField]
		private string id;
		
		/// <summary>
		/// The only persisted copy of Data; LoadData reads it and SaveData rewrites it.
		/// </summary>
		[SerializeField]
		private byte[] rawData;
		
		/// <summary>
		/// Full setting IDs, as from GetFullID, to surface to an enclosing prefab; duplicates are
		/// not rejected and Remove drops only the first match.
		/// </summary>
		[SerializeField]
		private List<string> exposedSettings = new List<string>();
		
		private UIElementBuilderService builder;
		
		private bool debugMode;
		
		
		public string ElementID { get { return id; } }
		public DataEntry Data { get; private set; }
		public int DataSize { get { return rawData.Length; } }
		
		public UIElementPrefab Instance { get; private set; }
		public bool DebugModeEnabled { get { return debugMode; } }
		
		/// <summary>
		/// With an empty id no instance is built, so this stays false and every OnEnable calls
		/// Initialize again.
		/// </summary>
		public bool Initialized { get { return Instance != null && Data != null; } }
		
		
		#region Unity callbacks
		
		protected void OnEnable()
		{
			if(!Initialized)
				Initialize();
		}
		
		protected void OnDestroy()
		{
			ClearInstance();
		}
		
		#endregion
		
		
		public bool IsSettingExposed(string settingID)
		{
			return exposedSettings.Contains(settingID);
		}
		
		public void ExposeSetting(string settingID)
		{
			exposedSettings.Add(settingID);
		}
		
		public void UnexposeSetting(string settingID)
		{
			exposedSettings.Remove(settingID);
		}
		
		/// <summary>
		/// Lazily yields the instance's settings whose full ID is listed, in GetSettings order;
		/// yields nothing before an instance exists.
		/// </summary>
		public IEnumerable<IUIElementSetting> ExposedSettings
		{
			get
			{
			if (Instance == null) yield break;
			
			foreach (var setting in Instance.GetSettings())
				if (exposedSettings.Contains(setting.GetFullID()))
					yield return setting;
			}
		}
		
		/// <summary>
		/// For each setting, FindSettingType gives its value type T. If Data holds a field under
		/// the setting's full ID, that field is turned into a T and passed to a public SetData
		/// declared on the setting's own class whose first parameter is exactly T. Example:
		/// UIElementTextSizeSetting yields int, so its stored field becomes an int handed to
		/// SetData(int). Settings with no T or no stored field are left as built.
		/// </summary>
		public void ApplySettings()
		{
			if (Instance == null)
				throw new Exception("[UIElement] Instance is null");
			
            // Values live only in a class entry; Data of any other shape, or no Data, means
            // nothing to apply.
            var entry = Data == null ? null : Data.Data as DataEntry.ClassEntry;
			
			if (entry == null)
				return;
			
			foreach (var setting in Instance.GetSettings())
			{
				var type = FindSettingType(setting);
				if (type == null) continue;
				
				var fullID = setting.GetFullID();
				
				if (entry.HasField(fullID))
				{
					var instance = DataInstantiator.Instantiate(type , entry.Value[fullID]);
					
					// DeclaredOnly skips inherited SetData methods, and every matching overload is
					// invoked, not just the first.
					var methods = setting.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					
					foreach (var method in methods)
					{
						var parameters = method.GetParameters();
						if (method.Name == "SetData" && parameters != null && parameters.Any() && parameters.First().ParameterType == type)
							method.Invoke(setting , new object[] { instance });
					}
				}
			}
		}
		
		
		/// <summary>
		/// Initializes on demand so callers can query before OnEnable has run.
		/// </summary>
		public T Get<T>(string id = null) where T : IUIElementSetting
		{
			if (!Initialized)
				Initialize();
			
			return Instance.Get<T>(id);
		}
		
		public void ClearInstance()
		{
			if (transform != null)
			{
				// Outside play mode the children are removed with the immediate variant; in play
				// mode destruction is deferred.
				if (Application.isPlaying)
					transform.DestroyChildren();
				else
					transform.DestroyChildrenImmediate();
			}
		}
		
		/// <summary>
		/// Data is kept and applied to the new instance, but exposed IDs are dropped because they
		/// named settings of the old prefab.
		/// </summary>
		public void UpdateElement(string id)
		{
			this.id = id;
			
			CreateInstance();
			exposedSettings.Clear();
		}
		
		/// <summary>
		/// Needs builder, so Initialize must have run first; Data must already be loaded because
		/// settings are applied right after building.
		/// </summary>
		public void CreateInstance()
		{
			ClearInstance();
			
			Instance = builder.Build(id, transform);
			
			SetHideFlags(debugMode ? DEBUGHIDEFLAGS : HIDEFLAGS);
			
			ApplySettings();
		}
		
		public void LoadData()
		{
			Data = DataUtils.Load(rawData);
		}
		
		/// <summary>
		/// Removes stored fields whose key matches no setting's full ID on the instance, then
		/// saves. It needs Data to be a class entry and an instance to exist. Keys are copied to an
		/// array first so fields can be removed inside the loop.
		/// </summary>
		public void TrimData()
		{
			var entry = Data.Data as DataEntry.ClassEntry;
			
			var keys = entry.Value.Keys.ToArray();
			var settings = Instance.GetSettings().Select(s => s.GetFullID());
			
			foreach (var key in keys)
			{
				if (!settings.Contains(key))
					entry.RemoveField(key);
			}
			
			SaveData();
		}
		
		/// <summary>
		/// Resets to an empty class entry and writes it to rawData at once.
		/// </summary>
		public void ClearData()
		{
			Data = new DataEntry(DataEntry.DataType.Class, new DataEntry.ClassEntry());
			SaveData();
		}
		
		public void SaveData()
		{
			rawData = DataUtils.Save(Data);
		}
		
		/// <summary>
		/// Returns the first generic argument of the first interface, other than IUIElementSetting
		/// itself, that IUIElementSetting is assignable from; for a setting implementing
		/// IUIElementSetting&lt;int&gt; that is int. Returns null when there is no such interface;
		/// when there are several, the one GetInterfaces lists first wins.
		/// </summary>
		public static Type FindSettingType(IUIElementSetting setting)
		{
			var baseType = typeof(IUIElementSetting);
			
			var interfaces = setting.GetType().GetInterfaces();
			foreach (var iface in interfaces)
			{
			if (iface == baseType)
				continue;
			
			if (baseType.IsAssignableFrom(iface))
				{
				    var args = iface.GetGenericArguments();
					
					if (args == null || !args.Any())
						throw new InvalidOperationException("[UIElementInspector] Interface has no generic arguments");
					
				    return args.FirstOrDefault();
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Data is loaded or reset before CreateInstance because building applies settings from
		/// Data; an empty id only creates empty data.
		/// </summary>
		protected void Initialize()
		{
			var map = ServiceLocator.Instance;
			builder = map.Get<UIElementBuilderService>();
			
			debugMode = false;
			
			if (string.IsNullOrEmpty(id))
			{
				ClearData();
			}
			else
			{
				// A missing or empty blob counts as no stored values.
				if (rawData == null || rawData.Length == 0)
					ClearData();
				else
					LoadData();
				
				CreateInstance();
			}
		}
		
		
		private void SetHideFlags(HideFlags flags)
		{
		}
	}
}
