/// <summary>
/// SROptions.PropertyChanged のデリゲート. SRDebugger 本体の SROptions.cs を使わないので、ここで宣言する.
/// </summary>
public delegate void SROptionsPropertyChanged( object sender, string propertyName );
