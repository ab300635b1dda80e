/// <summary>
/// The stream is positional. The reading branch must receive values in the same order and with the
/// same types the writing branch sent. Writing Strength then Health means reading a float then an
/// int. Unboxing that int straight to float throws InvalidCastException.
/// </summary>
public interface IPunObservable
{
	/// <summary>
	/// Called by PUN several times per second, so that your script can write and read synchronization data for the PhotonView.
	/// </summary>
	/// <remarks>
	/// This method will be called in scripts that are assigned as Observed component of a PhotonView.<br/>
	/// PhotonNetwork.SerializationRate affects how often this method is called.<br/>
	/// PhotonNetwork.sendInterval affects how often packages are sent by this client.<br/>
	///
	/// Implementing this method, you can customize which data a PhotonView regularly synchronizes.
	/// Your code defines what is being sent (content) and how your data is used by receiving clients.
	///
	/// Unlike other callbacks, <i>OnPhotonSerializeView only gets called when it is assigned
	/// to a PhotonView</i> as PhotonView.observed script.
	///
	/// To make use of this method, the PhotonStream is essential. It will be in "writing" mode" on the
	/// client that controls a PhotonView (PhotonStream.isWriting == true) and in "reading mode" on the
	/// remote clients that just receive that the controlling client sends.
	///
	/// If you skip writing any value into the stream, PUN will skip the update. Used carefully, this can
	/// conserve bandwidth and messages (which have a limit per room/second).
	///
	/// Note that OnPhotonSerializeView is not called on remote clients when the sender does not send
	/// any update. This can't be used as "x-times per second Update()".
	/// </remarks>
	/// <example>
	/// public float Strength;
	/// public int Health;
	///
	/// public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	/// {
	/// if (stream.isWriting)
	/// {
	///    // We own this player: send the others our data
	///    stream.SendNext(this.Strength);
	///    stream.SendNext(this.Health);
	/// }
	/// else
	/// {
	///    // Network player, receive data
	///    this.Strength = (float)stream.ReceiveNext();
	///    this.Health = (int)stream.ReceiveNext();
	/// }
	/// }
	/// </example>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
