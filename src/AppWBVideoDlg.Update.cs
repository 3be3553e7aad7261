using System;
using System.Diagnostics;
using System.Windows.Forms;
using FenlarioUIComponents;

public partial class AppWBVideoDlg
{
	ControlEx		m_UpdateButton;
	FenlarioButton		m_UpdateButtonHandle;

	/***************************************************************************
	 * @brief    UpdateApplicationIcons
	 *
	 * @details  show the update button: a newer version is available
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void UpdateApplicationIcons()
	{
		if (m_UpdateButton == null)
		{
			string defaultObjectName = "UPDATE_BUTTON";
			string tooltip = "Update available";
			m_UpdateButton = new ControlEx();
			m_UpdateButtonHandle = m_UpdateButton.CreateFenlarioPushButton(this, AppUIControls.get()._toolTip, 857, 1, 28, 28, tooltip, tooltip, defaultObjectName, defaultObjectName,
									 "update_button_hover", "", onUpdateButtonClick, null, null);
			m_UpdateButtonHandle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		}
		m_UpdateButtonHandle.BringToFront();
	} // end of UpdateApplicationIcons()

	/***************************************************************************
	 * @brief    Update Button Click event handler
	 *
	 * @details  download the update and start its installer
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	protected void onUpdateButtonClick (object sender, EventArgs args)
	{
		UpdateApplication();
	} // end of onUpdateButtonClick()

	/***************************************************************************
	 * @brief    LaunchInstaller
	 *
	 * @details  start the downloaded installer (a shell script where there is no Windows)
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe void LaunchInstaller()
	{
		if (m_AutoUpdate != null)
		{
			string installer = new string((sbyte*)((nint)m_AutoUpdate + 1040));
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				Process.Start("/bin/sh", "\"" + installer + "\"");
			}
			else
			{
				Process.Start(installer);
			}
		}
	} // end of LaunchInstaller()
}
