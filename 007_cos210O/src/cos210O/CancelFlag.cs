using System;using System.Data.CData.MicrosoftProject;namespace cos210O{internal class CancelFlag{public void Cancel
(){this.cancelled=true;}private volatile bool cancelled=false;}}
