/*
 * Declares an empty dialog type that adds nothing to the base Dialog behaviour.
 */
using UnityEngine;

public class ChooseOfferDialog : Dialog
{
}
