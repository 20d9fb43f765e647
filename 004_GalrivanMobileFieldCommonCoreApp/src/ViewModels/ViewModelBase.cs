/*
 * Abstract base for MVVM Light view models that stores the navigation, telemetry and dialog
 * services passed to its constructor and exposes bindable loading and orientation flags. Page code
 * calls OnAppearing and OnDisappearing, which run the overridable RegisterEvents and
 * UnRegisterEvents hooks. RefreshData refreshes a repository and then broadcasts a
 * NewDataReceivedEvent on the default messenger. A generic subclass adds a Model of an EntityBase
 * type.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
	/// <summary>
	///  ViewModel without any associated views. Adds MVVM support.
	/// </summary>
	public abstract class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
	{
		internal IMobileNavigationService m_NavigationService;
		internal ITelemetryManager m_TelemetryManager;

		protected IDialogs Dialogs { get; }

		bool m_IsLoading;

		/// <summary>
		/// Whether we are busy loading this VM
		/// </summary>
		public bool IsLoading
		{
			get => m_IsLoading;
			// Set raises PropertyChanged only when the stored value actually changes.
			set => Set(ref m_IsLoading, value);
		}

		/// <summary>
		/// Default constructor for page view models.
		/// </summary>
		public ViewModelBase(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog)
		{
			m_NavigationService = navigationService;
			m_TelemetryManager = telemetryManager;
			Dialogs = dialog;
		}

		public virtual async Task RegisterEvents()
		{

		}

		public virtual async Task UnRegisterEvents()
		{

		}

		public virtual async Task OnAppearing()
		{
			// Subclasses override RegisterEvents rather than this method, so registration stays
			// tied to the page appearing.
			await RegisterEvents();
		}

		public virtual async Task OnDisappearing()
		{
			await UnRegisterEvents();
		}

		public virtual async Task OnResume(ApplicationResumedEvent action)
		{
		}

		public virtual bool OnBackButtonPressed()
		{
			return false;
		}

		public virtual void OnSizeAllocated(double width, double height)
		{
			_ = IsLandscape;
			// A square size counts as portrait: 800 by 800 gives IsLandscape false and IsPortrait
			// true, so the two flags are always opposite.
			IsLandscape = width > height;
			IsPortrait = width <= height;
		}

		bool m_IsLandscape;

		public virtual bool IsLandscape
		{
			get => m_IsLandscape;
			set => Set(ref m_IsLandscape, value);
		}

		bool m_IsPortrait;

		public virtual bool IsPortrait
		{
			get => m_IsPortrait;
			set => Set(ref m_IsPortrait, value);
		}

		public virtual bool IsPhone => Device.Idiom == TargetIdiom.Phone;

		/// <summary>
		/// Desktop is grouped with tablet, so IsPhone and IsTablet are both false only for other
		/// idioms.
		/// </summary>
		public virtual bool IsTablet => Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop;

		public virtual void RefreshData(Galrivan.Mobile.Common.Repository.IRepository repository)
		{
			repository.RefreshData();
			// The message is sent after RefreshData returns.
			Messenger.Default.Send(new NewDataReceivedEvent());
		}
	}

	public abstract class ViewModelBase<T> : ViewModelBase where T : EntityBase
	{
		T m_Model;

		public ViewModelBase(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog, T model) : base(navigationService, telemetryManager, dialog)
		{
			Model = model;
		}

		public T Model
		{
			get { return m_Model; }
			// Unlike the flags above, setting Model raises no change notification.
			set { m_Model = value; }
		}
	}
}
