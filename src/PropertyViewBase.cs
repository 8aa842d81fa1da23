/*
 * Base class for property views. It holds the controller and the settings object being shown, and
 * it defines an update cycle of clear, fill and redraw through virtual hooks that subclasses
 * override. The isInternal flag is saved and restored around each cycle and drops re-entrant
 * calls, so an update a view starts itself does not loop back into it. Assigning Controller is
 * what registers the view's sync handlers.
 */
using System.ComponentModel;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	public class PropertyViewBase : UserControl, IHelpProvider
	{
		#region private variables
		private FloodWorkbenchEditorGuiController controller;
		private LannolorSePfsBase pfs;
		protected bool isInternal;
		#endregion

		#region IHelpProvider Members
		/// <summary>
		/// Reports a topic only when GetHelpTopicID returns something other than -1.
		/// </summary>
		bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
		{
			helpID = GetHelpTopicID();
			return helpID != -1;
		}

		protected virtual int GetHelpTopicID()
		{
			return -1;
		}
		#endregion

		#region members
		/// <summary>
		/// An inactive view ignores SetData and sync notifications.
		/// </summary>
		[DefaultValue(false)]
		public bool IsActive { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		virtual public FloodWorkbenchEditorGuiController Controller
		{
			get { return controller; }
			// The value must not be null, because its Syncer is read at once. Each assignment
			// calls InitSyncRules again.
			set
			{
				controller = value;
				InitSyncRules(controller.Syncer);
			}
		}
		public PropertyViewBase()
		{
		}

		protected virtual void InitSyncRules(SyncPump syncer)
		{
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Bindable(false)]
		public LannolorSePfsBase Pfs
		{
			get
			{
				return GetPfs();
			}
			set
			{
				SetPfs(value);
			}
		}
		protected virtual LannolorSePfsBase GetPfs()
		{
			return pfs;
		}
		/// <summary>
		/// Null is ignored, so the last non-null settings object stays.
		/// </summary>
		protected virtual void SetPfs(LannolorSePfsBase val)
		{
			if (val == null)
				return;

			pfs = val;
		}

		public void SetData()
		{
			if (!IsActive || isInternal)
				return;

			bool oldIsInternal = isInternal;
			isInternal = true;

			// Clearing first removes stale rows before SetDataCore fills the view. Refreshing
			// comes last so it draws the result.
			ClearPropertyView();
			SetDataCore();
			RefreshPropertyView();

			isInternal = oldIsInternal;
		}

		protected virtual void SetDataCore()
		{
		}

		virtual protected void ClearPropertyView()
		{
		}

		protected virtual void RefreshPropertyView()
		{
		}

		protected void OnSyncedCurrentChanged(object sender, SyncContext context)
		{
			// Drops notifications the view sent itself, and any that arrive while it is inactive
			// or already updating.
			if (sender == this || !IsActive || isInternal)
				return;

			bool oldIsInternal = isInternal;
			isInternal = true;

			OnSyncedCurrentChangedCore(sender, context);

			isInternal = oldIsInternal;
		}

		protected virtual void OnSyncedCurrentChangedCore(object sender, SyncContext context)
		{
		}
		#endregion

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PropertyViewBase));
			this.SuspendLayout();
			this.Name = "PropertyViewBase";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
	}
}
