<script type="text/javascript">
// Writes the link from an OpenCV reference entry to the SharperCV page of the same function.
function sharper(target) {
	document.write('<p><a href="../doc/SharperCV.' + target + '.html">SharperCV: ' + target + '</a></p>');
}
</script>
