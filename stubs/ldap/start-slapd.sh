#!/bin/sh
# Starts the Active Directory stand-in: Debian's slapd (apt-get install slapd ldap-utils) with the small schema and
# data of this folder, in its own working folder, on ldap://127.0.0.1:<port>/. slapd puts itself in the background;
# its process id is in <folder>/slapd.pid. Usage: start-slapd.sh <folder> <port>
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=$1
mkdir -p "$dir/db"
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $here/ad.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $dir/slapd.pid
rootDSE $here/rootdse.ldif
defaultsearchbase dc=corp,dc=example
access to attrs=userPassword by anonymous auth by * none
access to * by * read
database mdb
suffix dc=corp,dc=example
directory $dir/db
maxsize 10485760
CONF
/usr/sbin/slapadd -q -f "$dir/slapd.conf" -l "$here/directory.ldif"
/usr/sbin/slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$2/"
