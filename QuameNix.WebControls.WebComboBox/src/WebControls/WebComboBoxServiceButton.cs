/*
 * Describes an extra button of the combo box (id, image, tooltip, client click script and whether
 * it posts back), together with a typed list of buttons. For view state each button hands over
 * itself as its saved state, and the collection saves the button objects in list order. On load
 * each saved button's image, tooltip, post-back flag and click script are copied onto the button
 * at the same index, and GetServiceButtonById lets callers find a button by its Id.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;

namespace QuameNix.WebControls
{
	/// <summary>
	/// SaveViewState returns the instance itself, so the type must be serializable for that state
	/// to be written to the page.
	/// </summary>
	[Serializable]
	public class WebComboBoxServiceButton : IStateManager
	{
		private string id;
		private string image;
		private string tooltip;
		private bool doPostback;
		private string onClick;

		public WebComboBoxServiceButton()
		{
			this.id=String.Empty;
			this.image=String.Empty;
			this.tooltip=String.Empty;
			this.doPostback=false;
			this.onClick=String.Empty;
            
		}

		[DefaultValue("")]
		public string Id
		{
			get{ return id; }
			set{ id=value; }
		}

		[DefaultValue("")]
		public string Image
		{
			get{ return image; }
			set{ image=value; }
		}

		[DefaultValue("")]
		public string Tooltip
		{
			get{ return tooltip; }
			set{ tooltip=value; }
		}

		[DefaultValue(false)]
		public bool DoPostback
		{
			get{ return doPostback; }
			set{ doPostback=value; }
		}

		[DefaultValue(""),Category("Client side events")]
		public string OnClick
		{
			get{ return onClick; }
			set{ onClick=value; }
		}

		public override string ToString()
		{
			return this.Id;
		}

        #region IStateManager members
        public void TrackViewState()
        {
        }

        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTrackingViewState
        {
            get{ return true; }
        }

        public object SaveViewState()
        {
            // The whole object is the saved state, so every field, Id included, is serialized.
            return this;
        }

        /// <summary>
        /// Id is not copied, so each button keeps the Id it already has and the saved entry is
        /// matched to it only by position.
        /// </summary>
        public void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
               
                    this.Image = ((QuameNix.WebControls.WebComboBoxServiceButton)savedState).Image;
                    this.Tooltip = ((QuameNix.WebControls.WebComboBoxServiceButton)savedState).Tooltip;                 
                    this.DoPostback = ((QuameNix.WebControls.WebComboBoxServiceButton)savedState).DoPostback;
                    this.OnClick = ((QuameNix.WebControls.WebComboBoxServiceButton)savedState).OnClick;

            }
        }
        #endregion
	}

	public class WebComboBoxServiceButtonCollection : System.Collections.CollectionBase, IStateManager
	{
		public WebComboBoxServiceButtonCollection()
		{
		}

		public int Add(WebComboBoxServiceButton item)
		{
			return InnerList.Add(item);
		}

		public WebComboBoxServiceButton this[int index]
		{
			get{ return (WebComboBoxServiceButton)InnerList[index]; }
			set{ InnerList[index]=value; }
		}

		/// <summary>
		/// Linear search returning the first button whose Id equals the argument under
		/// case-sensitive ordinal comparison, or null when none matches. A null entry in the list
		/// makes the Id read throw.
		/// </summary>
		public WebComboBoxServiceButton GetServiceButtonById(string id)
		{
			foreach(WebComboBoxServiceButton wcb_service_btn in InnerList)
				if(wcb_service_btn.Id == id)
				    return wcb_service_btn;
			return null;
		}

        #region IStateManager members
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTrackingViewState
        {
            get{ return true; }
        }

        public void TrackViewState()
        {
        }

        /// <summary>
        /// Saved entries follow list order, and that order is what LoadViewState relies on.
        /// </summary>
        public object SaveViewState()
        {
            ArrayList results = new ArrayList();
                       
            foreach (WebComboBoxServiceButton wcb_service_btn in this.InnerList)
            {
                // The button itself is added, which is also what its SaveViewState returns, so a
                // null button adds a null entry.
                results.Add(wcb_service_btn);
            }
            
            return results.ToArray(typeof(object));
        }

        /// <summary>
        /// Entry i goes to the button at index i, so the list must already hold at least as many
        /// buttons, in the same order, as when it was saved; null entries are skipped.
        /// </summary>
        public void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] state = (object[]) savedState;

                for (int i = 0; i < state.Length; i++)
                    if (state[i] != null)
                        ((IStateManager) this.InnerList[i]).LoadViewState(state[i]);
            }
        }
        #endregion
	}
}
