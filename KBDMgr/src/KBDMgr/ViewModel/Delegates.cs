/*
 * An event-handler signature taking a sender and EventArgs, named for section visibility
 * completion.
 */
using System;

namespace KBDMgr.ViewModel
{
  public delegate void SectionVisibilityCompleteDelegate(object sender, EventArgs e);
}
