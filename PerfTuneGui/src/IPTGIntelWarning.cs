/*
 * A warning dialog built on IPTGPopup2, which changes the text, size and layout of the inherited
 * controls. Its "don't show again" box is set to checked and hidden, so the user cannot change it.
 */
namespace PerfTuneGui
{
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   public class IPTGIntelWarning : IPTGPopup2
   {
      #region designer code

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;


      public IPTGIntelWarning() :
         base()
      {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();
      }
      
      /// <summary>
      /// Disposes the components container only when called with disposing true, then passes
      /// control to the base class.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            if (components != null) 
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }


      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGIntelWarning));
         ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
         this.SuspendLayout();
         this.labelProfileName.Text = "Warning";
         this.labelMessage.Location = new System.Drawing.Point(116, 69);
         this.labelMessage.Size = new System.Drawing.Size(261, 123);
         this.labelMessage.Text = resources.GetString("labelMessage.Text");
         this.labelMessage.TextAlign = System.Drawing.ContentAlignment.TopLeft;
         this.labelQuestion.Text = "Do you wish to continue?";
         this.labelTitle.Size = new System.Drawing.Size(69, 13);
         this.labelTitle.Text = "WARNING";
         this.iptgCheckBoxDontShowThisMessageAgain.Checked = true;
         this.iptgCheckBoxDontShowThisMessageAgain.Visible = false;
         this.ClientSize = new System.Drawing.Size(403, 291);
         this.Name = "IPTGIntelWarning";
         ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
    
      #endregion  
    }
}
