/*
 * Initialization logic whose Initialize copies the text given at construction into the control's
 * Text property and reports success; Finalize does nothing and returns false.
 */
using System;



using System.Windows.Forms;

using System.Resources;


using MEXE02CommonLib;



namespace VT1Lib {
  ///----------------------------------------------------------------



  /// <summary>

  /// 指定したテキストをコントロールに設定するロジック

  /// </summary>



  ///----------------------------------------------------------------

  public class TextPropatyInitializeLogicImpl : IInitializeLogic, ILastError {

    protected int lastError;



    protected String initText = "";



    public TextPropatyInitializeLogicImpl(String initText) {

      this.initText = initText;

    }



    public virtual bool Finalize() {

      return false;

    }



    public virtual bool Initialize(Control ctrl) {

      ctrl.Text = this.initText;



      return true;

    }

    

    public virtual int LastError {

      get {

        return lastError;

      }

    }



    /// <summary>
    /// Adds two fixed constants to the code, e.g. 1 becomes 467795969.
    /// </summary>
    private int GetLastError(int errorCode) {

      return errorCode + 402653184 + 65142784;

    }



    private void SetLastError(int errorCode) {

      lastError = this.GetLastError(errorCode);

    }



  }



}
