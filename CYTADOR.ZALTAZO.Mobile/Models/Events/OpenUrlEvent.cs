/*
 * Prism event whose payload is a URL string, published by MainActivity.
 */
using Prism.Events;

namespace CYTADOR.ZALTAZO.Mobile.Models.Events;

public class OpenUrlEvent : PubSubEvent<string>
{
}
