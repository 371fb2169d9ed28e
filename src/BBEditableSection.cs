/*
 * Holds one section's content tokens from a book; reloadSectionContent replaces them together with
 * the section ID and the book.
 */
using UnityEngine;
using System.Collections;

public class BBEditableSection : MonoBehaviour {

	public int sectionID;
	public BBBook theBook;
	public ArrayList contentChunks;
		
	public BBEditableSection() : base() {
		contentChunks = new ArrayList();		
	}
	
	public void reloadSectionContent(BBBook aBook, int anID) {
		contentChunks.Clear();
		sectionID = anID;
		theBook = aBook;
		contentChunks.AddRange(aBook.sectionTokensWithID(sectionID));
	}
}
